// Stand-in for PoolManager (PathologicalGames): a pool that spawns by instantiating the prefab (no reuse).
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) => Instantiate(prefab, pos, rot).transform;
    }
}

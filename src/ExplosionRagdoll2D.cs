using UnityEngine;

namespace Spine.Unity.Modules
{
    public class ExplosionRagdoll2D : MonoBehaviour
    {
        public int colliderLayer;
        public bool isLeft;
        public void Apply() { }
    }
}

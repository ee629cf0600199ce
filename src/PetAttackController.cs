using UnityEngine;

namespace Spine
{
    public class PetAttackController : MonoBehaviour
    {
        public GameObject _Player;
        public int damage;
    }
}

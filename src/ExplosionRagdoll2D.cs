/*
 * Apply adds a child object on colliderLayer with a new Rigidbody2D and pushes it up and sideways
 * (left when isLeft), using explosionForce on both axes.
 */
using UnityEngine;

namespace Spine.Unity.Modules
{
    public class ExplosionRagdoll2D : MonoBehaviour
    {
        public int colliderLayer;
        public bool isLeft;
        public float explosionForce = 600;

        public void Apply()
        {
            GameObject ragdoll = new GameObject(name + " Ragdoll");
            ragdoll.layer = colliderLayer;
            ragdoll.transform.SetParent(transform, false);
            ragdoll.AddComponent<Rigidbody2D>().AddForce(new Vector2(isLeft ? -explosionForce : explosionForce, explosionForce));
        }
    }
}

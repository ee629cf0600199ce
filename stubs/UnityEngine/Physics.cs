// Stand-in for Unity's 2D physics: nothing is simulated. Rigidbody2D keeps what scripts set; the queries
// (Raycast, BoxCast and their All forms) answer from the active colliders' bounds. Trigger and collision
// messages are delivered by the host with SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Enemy", "Platform" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool isKinematic;
        public void AddForce(Vector2 force) => velocity += force;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size => Vector2.zero;
        internal Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = Size;
                return new Bounds(transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0),
                    new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size => size;
    }

    public class Collision2D
    {
        public Collision2D(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, Vector2.zero, direction, distance, layerMask).FirstOrDefault();
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, Vector2.zero, direction, distance, layerMask).ToArray();
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, size, direction, distance, layerMask).FirstOrDefault();
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, size, direction, distance, layerMask).ToArray();

        /// <summary>The box swept from origin along direction: every active collider of the mask's layers
        /// that it touches, nearest first.</summary>
        static IEnumerable<RaycastHit2D> Cast(Vector2 origin, Vector2 size, Vector2 direction, float distance, int layerMask)
        {
            Vector2 end = origin + direction.normalized * distance;
            var swept = new Bounds(
                new Vector3((origin.x + end.x) / 2, (origin.y + end.y) / 2, 0),
                new Vector3(Math.Abs(end.x - origin.x) + size.x, Math.Abs(end.y - origin.y) + size.y, 0));
            return EngineLoop.LiveObjects()
                .Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider2D>())
                .Where(c => c.enabled && c.bounds.Intersects(swept))
                .Select(c => new RaycastHit2D { collider = c, point = Closest(c.bounds, origin) })
                .OrderBy(h => Vector2.Distance(h.point, origin));
        }

        static Vector2 Closest(Bounds b, Vector2 p) =>
            new Vector2(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y));
    }

    // 3D parts that the scripts only switch on and off, and one camera ray that finds nothing.
    public class Collider : Behaviour { }
    public class BoxCollider : Collider { }
    public struct Ray { public Vector3 origin, direction; }
    public struct RaycastHit { public Collider collider { get; internal set; } }
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { hit = default; return false; }
    }
}

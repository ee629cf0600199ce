// Stand-in for Unity's 2D physics, plainly: each frame a Rigidbody2D moves by its velocity, a non-kinematic one
// falls by gravity too, a falling body rests on top of a non-trigger collider that has no body (the ground) and
// slides to a stop there, and two colliders that begin to overlap, one of them with a body, get OnTriggerEnter2D
// (either is a trigger) or OnCollisionEnter2D (a body on a collider without one; two solid bodies pass through each
// other). The queries (Raycast, BoxCast and their All forms) answer from the active colliders' bounds.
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
        /// <summary>Unity's default force mode: the force acts for one physics step on a mass of 1.</summary>
        public void AddForce(Vector2 force) => velocity += force * EngineLoop.FrameTime;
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
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static Physics2D() { EngineLoop.Resetting += contacts.Clear; }

        /// <summary>One physics step of the frame loop: bodies move, falling bodies land, new contacts are reported.</summary>
        internal static void Step(float dt)
        {
            var active = EngineLoop.LiveObjects().Where(g => g.activeInHierarchy).ToArray();
            var colliders = active.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToArray();
            var ground = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToArray();
            foreach (var body in active.SelectMany(g => g.GetComponents<Rigidbody2D>()))
                if (body.isKinematic) body.transform.position += (Vector3)(body.velocity * dt);
                else if (dt > 0) Move(body, dt, ground);
            var now = new HashSet<(Collider2D, Collider2D)>();
            var boxes = colliders.Select((c, n) => (c, n, bounds: c.bounds, body: c.GetComponent<Rigidbody2D>() != null)).OrderBy(x => x.bounds.min.x).ToArray();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length && boxes[j].bounds.min.x <= boxes[i].bounds.max.x + 1e-3f; j++)
                {
                    var (a, b) = (boxes[i], boxes[j]);
                    // two solid bodies would push each other apart in Unity: here they pass through, unreported
                    bool solidBodies = a.body && b.body && !a.c.isTrigger && !b.c.isTrigger;
                    if (a.c.gameObject != b.c.gameObject && (a.body || b.body) && !solidBodies && Touching(a.bounds, b.bounds))
                        now.Add(a.n < b.n ? (a.c, b.c) : (b.c, a.c));
                }
            var begun = now.Where(p => !contacts.Contains(p)).ToArray();
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (var (a, b) in begun)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    if (a) a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    if (b) b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
                else
                {
                    if (a) a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b.gameObject));
                    if (b) b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
        }

        static void Move(Rigidbody2D body, float dt, Collider2D[] ground)
        {
            body.velocity += gravity * body.gravityScale * dt;
            Transform t = body.transform;
            var feet = body.GetComponents<Collider2D>().Where(c => c.enabled && !c.isTrigger).ToArray();
            float before = feet.Length > 0 ? feet.Min(c => c.bounds.min.y) : 0;
            t.position += (Vector3)(body.velocity * dt);
            if (feet.Length == 0 || body.velocity.y > 0) return;
            float after = feet.Min(c => c.bounds.min.y);
            var under = feet.SelectMany(f => ground.Where(g => Touching(f.bounds, g.bounds) && g.bounds.max.y <= before + 1e-3f)).ToArray();
            if (under.Length == 0) return;
            t.position += new Vector3(0, under.Max(g => g.bounds.max.y) - after, 0);
            // resting on the ground, it slides to a stop (Unity's default friction, 0.4)
            float slide = Math.Max(0, Math.Abs(body.velocity.x) - 0.4f * -gravity.y * body.gravityScale * dt);
            body.velocity = new Vector2(Math.Sign(body.velocity.x) * slide, 0);
        }

        static bool Touching(Bounds a, Bounds b) =>
            a.min.x <= b.max.x + 1e-3f && a.max.x >= b.min.x - 1e-3f && a.min.y <= b.max.y + 1e-3f && a.max.y >= b.min.y - 1e-3f;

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

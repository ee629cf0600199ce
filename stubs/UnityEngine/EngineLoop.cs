// Stand-in for Unity's player loop. Not part of Unity's API: the host (or a test) drives it.
// Each Step is one frame of a fixed 1/60 s: Start for new scripts, the 2D physics step, Update, due Invokes, coroutines,
// the frame hooks of the other stand-ins (tweens, animations), then destroys and a requested scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        static string sceneToLoad;
        internal static bool buildingAsset;

        /// <summary>Builds the named scene's objects; set by the host. Called after the old scene is gone.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Per-frame work of the other stand-ins (tweens, Spine animation state).</summary>
        public static event Action FrameUpdate;
        /// <summary>Other stand-ins clear their state here when a host or test starts afresh.</summary>
        public static event Action Resetting;
        /// <summary>Exceptions thrown by scripts: logged and kept, as Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static int frameCount { get; private set; }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToArray();
        internal static void Register(GameObject g) => objects.Add(g);

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        public static void Step()
        {
            frameCount++;
            Time.Advance(FrameTime);
            while (startQueue.Count > 0)
            {
                var batch = startQueue.ToArray();
                startQueue.Clear();
                var waiting = new List<MonoBehaviour>();
                foreach (var mb in batch)
                {
                    if (mb.destroyed || mb.started) continue;
                    if (!mb.isActiveAndEnabled) { waiting.Add(mb); continue; }
                    mb.started = true;
                    Messages.Call(mb, "Start", null);
                }
                if (startQueue.Count == 0) { startQueue.AddRange(waiting); break; }
                startQueue.AddRange(waiting);
            }
            // No FixedUpdate message is sent. Physics advances once per frame by that frame's
            // time, whereas Unity steps it zero or more times per frame at its fixed timestep and
            // calls FixedUpdate before each step.
            Physics2D.Step(Time.deltaTime);
            // Step sends no LateUpdate, which Unity calls after every Update; here only Update
            // reaches the started, active and enabled scripts.
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "Update", null);
            foreach (var inv in invokes.Where(i => i.at <= Time.timeExact).ToArray())
            {
                invokes.Remove(inv);
                if (!inv.target.destroyed) Messages.Call(inv.target, inv.method, null);
            }
            foreach (var c in coroutines.ToArray())
                if (!c.done && (c.ready == null || c.ready())) Advance(c);
            coroutines.RemoveAll(c => c.done);
            FrameUpdate?.Invoke();
            EndOfFrame();
            Input.mouseDown = false;
        }

        static void EndOfFrame()
        {
            foreach (var d in destroyQueue.Where(d => d.at <= Time.timeExact).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            if (sceneToLoad == null) return;
            string scene = sceneToLoad;
            sceneToLoad = null;
            foreach (var g in LiveObjects().Where(g => g.transform.parent == null && !g.keepOnLoad))
                DestroyNow(g);
            destroyQueue.RemoveAll(d => d.obj.destroyed);
            objects.RemoveAll(g => g.destroyed);
            SceneManagement.SceneManager.activeScene = scene;
            SceneBuilder?.Invoke(scene);
        }

        internal static void LoadScene(string name) => sceneToLoad = name;

        /// <summary>Sends a message to every active script that has a method of that name
        /// (OnApplicationPause, OnApplicationQuit, or a host's tap).</summary>
        public static int Broadcast(string methodName, object value = null)
        {
            int n = 0;
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy && Messages.Call(mb, methodName, value)) n++;
            return n;
        }

        /// <summary>Clears every object, queue and stand-in state, so a host or test starts afresh.</summary>
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear();
            behaviours.Clear();
            startQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Exceptions.Clear();
            sceneToLoad = null;
            frameCount = 0;
            Time.Reset();
            SceneManagement.SceneManager.activeScene = "";
            Resetting?.Invoke();
        }

        // ---- lifecycle ----

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Messages.Call(mb, "Awake", null);
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled && !mb.enabledCalled)
            {
                mb.enabledCalled = true;
                Messages.Call(mb, "OnEnable", null);
            }
            if (mb.enabled && !mb.started && !startQueue.Contains(mb)) startQueue.Add(mb);
        }

        static void Deactivate(MonoBehaviour mb)
        {
            foreach (var c in coroutines.Where(c => c.owner == mb)) c.done = true;
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Messages.Call(mb, "OnDisable", null);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) Activate(mb);
            else if (mb.enabledCalled) { mb.enabledCalled = false; Messages.Call(mb, "OnDisable", null); }
        }

        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            bool now = g.activeInHierarchy;
            if (now == wasActive || g.isAsset) return;
            foreach (var t in g.transform.SelfAndDescendants().ToArray())
            {
                if (!ChainActive(t, g.transform)) continue;
                foreach (var c in t.gameObject.components.ToArray())
                {
                    if (now) Activate(c);
                    else if (c is MonoBehaviour mb) Deactivate(mb);
                }
            }
        }

        static bool ChainActive(Transform t, Transform top)
        {
            for (; t != top; t = t.parent)
                if (!t.gameObject.activeSelf) return false;
            return true;
        }

        internal static void ActivateTree(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (var t in root.transform.SelfAndDescendants().ToArray())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components.ToArray()) Activate(c);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroyQueue.Add((obj, Time.timeExact + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                if (g.isAsset) return;
                var all = g.transform.SelfAndDescendants().ToArray();
                foreach (var t in all)
                    foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        EndBehaviour(mb);
                foreach (var t in all)
                {
                    t.gameObject.destroyed = true;
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj is Component c)
            {
                if (c is Transform || c.gameObject == null || c.gameObject.isAsset) return;
                if (c is MonoBehaviour mb) EndBehaviour(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            Deactivate(mb);
            if (mb.awoken) Messages.Call(mb, "OnDestroy", null);
            behaviours.Remove(mb);
            invokes.RemoveAll(i => i.target == mb);
        }

        // ---- Invoke ----

        internal static void Invoke(MonoBehaviour mb, string method, float time) =>
            invokes.Add((mb, method, Time.timeExact + time));

        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(i => i.target == mb && i.method == method);

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && (routine == null || c.root == routine)))
                c.done = true;
        }

        static void Advance(Coroutine c)
        {
            c.ready = null;
            while (!c.done)
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || c.stack.Count == 0)
                {
                    c.done = true;
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); c.done = true; return; }
                if (!moved) { c.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case IEnumerator inner:
                        c.stack.Push(inner);
                        continue;
                    case Coroutine other:
                        if (!other.done) { c.ready = () => other.done; return; }
                        continue;
                    case WaitForSeconds w:
                        double at = Time.timeExact + w.seconds;
                        c.ready = () => Time.timeExact >= at - 1e-6;
                        return;
                    // Any other yielded value waits for a later frame. A WaitForEndOfFrame would
                    // therefore resume a frame later, whereas Unity resumes it at the end of the
                    // same frame.
                    default:
                        int frame = frameCount;
                        c.ready = () => frameCount > frame;
                        return;
                }
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }
    }

    /// <summary>Calls a script's method by name, as Unity does for its messages, Invoke and SendMessage.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                        && !list.Any(l => l.GetParameters().Length == m.GetParameters().Length)));
            return cache[(type, name)] = list.ToArray();
        }

        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            var methods = Find(mb.GetType(), name);
            MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == 1
                    && (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return false;
            try
            {
                if (m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null) is IEnumerator routine && !mb.destroyed)
                    mb.StartCoroutine(routine);
            }
            catch (Exception e) { EngineLoop.Report(e); }
            return true;
        }
    }
}

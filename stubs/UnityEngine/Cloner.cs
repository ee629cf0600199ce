// Stand-in for Unity's Instantiate: clones a GameObject's hierarchy with its components, copying what Unity
// serializes (public and [SerializeField] fields of serializable types); references into the cloned hierarchy
// are pointed at the clones. Awake and OnEnable of the clone run before Instantiate returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, (Vector3 pos, Quaternion rot)? place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneRoots(new[] { source }, map, g =>
            {
                g.name = source.name + "(Clone)";
                g.transform.localPosition = place?.pos ?? source.transform.position;
                g.transform.localRotation = place?.rot ?? source.transform.rotation;
            })[0];
            return original is Component ? map[original] : copy;
        }

        /// <summary>Clones several objects as roots of the scene with one map, so references between them
        /// point at the clones; then wakes them up.</summary>
        internal static GameObject[] CloneRoots(GameObject[] sources, Dictionary<Object, Object> map, Action<GameObject> place)
        {
            GameObject[] copies = CopyAssets(sources, map);
            foreach (var copy in copies)
            {
                place?.Invoke(copy);
                foreach (var g in copy.transform.SelfAndDescendants()) { g.gameObject.isAsset = false; EngineLoop.Register(g.gameObject); }
            }
            foreach (var copy in copies) EngineLoop.ActivateTree(copy);
            return copies;
        }

        /// <summary>Copies hierarchies with one map, still as assets (not in the scene): references between
        /// them point at the copies. A prefab nested in a prefab or scene is such a copy.</summary>
        internal static GameObject[] CopyAssets(GameObject[] sources, Dictionary<Object, Object> map)
        {
            bool was = EngineLoop.buildingAsset;
            EngineLoop.buildingAsset = true;
            GameObject[] copies;
            try { copies = sources.Select(s => CopyTree(s, null, map)).ToArray(); }
            finally { EngineLoop.buildingAsset = was; }
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, from.GetType(), map);
            return copies;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, blank = source.blank };
            g.SetActive(source.activeSelf);
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.SetParent(parent, false);
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed))
                map[c] = g.AddComponent(c.GetType());
            foreach (var child in source.transform.children.Where(c => !c.destroyed))
                CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        internal static bool Serialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsLiteral
            && !f.IsDefined(typeof(NonSerializedAttribute)) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            // Any struct passes here, while Unity serializes only its built-in structs and those
            // marked [Serializable], so a plain user struct field is copied here but keeps its
            // default in a Unity clone.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            // A list of lists or of arrays passes through this element check, as does an array of
            // lists on the line above, though Unity does not serialize nested collections.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field of a [Serializable] class stays null here; Unity, which has no null
                // for such fields outside [SerializeReference], gives the clone a new instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) l.Add(Copy(item, map));
                    return l;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum) return value;
            object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
            CopyFields(value, copy, t, map);
            return copy;
        }
    }
}

// Stand-in for Unity's object cloning (Object.Instantiate; the engine is not on this machine): copies a GameObject tree
// with its components' serialized fields (public or [SerializeField], not [NonSerialized]); lists, arrays and
// [Serializable] objects are copied, and references to objects inside the copied tree point at the copy.
using System;
#pragma warning disable SYSLIB0050 // IsSerializable / IsNotSerialized: Unity's rule for what it copies
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Copier
    {
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }

        internal static Object Copy(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? placed)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var clone = original.CloneShallow();
                clone.name = original.name + "(Clone)";
                return clone;
            }
            var map = new Dictionary<object, object>();
            bool wasBuilding = Player.Building;
            Player.Building = true;
            GameObject copy;
            try
            {
                copy = Shell(go, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c)
                        foreach (var f in SerializedFields(c.GetType()))
                            Set(f, pair.Value, Value(f.GetValue(c), map));
                copy.name = go.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                // Unity's Instantiate with a position and rotation sets the world rotation, but
                // this stub sets the local rotation, which differs under a rotated parent.
                if (placed.HasValue) { copy.transform.position = placed.Value.Item1; copy.transform.localRotation = placed.Value.Item2; }
                else if (worldPositionStays && parent != null) copy.transform.position = go.transform.position;
            }
            finally { Player.Building = wasBuilding; }
            Player.Refresh(copy);
            return (Object)map[original];
        }

        // The copy's objects and components, empty; their fields are filled once every object of the tree exists.
        static GameObject Shell(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, false) { activeSelf = src.activeSelf, tag = src.tag };
            map[src] = g;
            if (src.transform is RectTransform) g.transform.BecomeRect();
            map[src.transform] = g.transform;
            foreach (var c in src.Components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = g;
                g.Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform) Shell(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static object Value(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            // A struct is copied as one value here, so lists or tree references inside it are
            // shared, not copied or remapped as Unity does for [Serializable] structs.
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
            if (v is Array multi && multi.Rank != 1) return Skip;
            if (v is Array a && a.Rank == 1)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = Value(a.GetValue(i), map); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) { var x = Value(e, map); nl.Add(x == Skip ? null : x); }
                return nl;
            }
            if (!type.IsSerializable || v is Delegate || type.Assembly == typeof(object).Assembly || type.Namespace?.StartsWith("System") == true) return Skip;
            var n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            foreach (var f in SerializedFields(type)) Set(f, n, Value(f.GetValue(v), map));
            return n;
        }

        // What Unity does not serialize (dictionaries, delegates, plain classes) keeps the copy's own initial value.
        static readonly object Skip = new object();
        static void Set(FieldInfo f, object target, object value) { if (value != Skip) f.SetValue(target, value); }
    }
}

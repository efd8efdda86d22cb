// Stand-in for the Unity engine: how Instantiate copies objects, the way the engine serializes fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies a hierarchy in two passes. The first builds blank components mapped from the
    /// originals; the second fills their serialized fields and remaps references into the copy.
    /// </summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Build(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, map, 0);
            if (position.HasValue) root.transform.position = position.Value;
            // The root is always activated here, whereas Unity gives the clone the original's
            // active state.
            root.SetActive(true);
            return (Object)map[original];
        }

        // Copies the hierarchy with new, blank components; the root stays inactive until the fields are in.
        static GameObject Build(GameObject from, Transform parent, Dictionary<object, object> map)
        {
            var to = new GameObject(from.name, parent != null && from.activeSelf);
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.localEulerAngles = from.transform.localEulerAngles;
            if (parent != null) to.transform.parent = parent;
            to.transform.localPosition = from.transform.localPosition;
            foreach (var c in from.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = to.Attach(copy);
            }
            foreach (var child in from.transform.children)
                Build(child.gameObject, to.transform, map);
            return to;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            var t = f.FieldType;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            return !t.IsGenericType || t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Scene.Declared))
                    if (Serialized(f)) f.SetValue(to, Map(f.GetValue(from), map, depth));
        }

        static object Map(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            var type = value.GetType();
            if (value is Array array && array.Rank == 1)
            {
                var result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(Map(array.GetValue(i), map, depth), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(Map(item, map, depth));
                return list;
            }
            if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsArray && depth < 10)
            {
                var copy2 = type.GetConstructor(Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy2, map, depth + 1);
                return copy2;
            }
            return value;
        }
    }
}

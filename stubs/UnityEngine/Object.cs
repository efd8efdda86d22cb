// Stand-in for the Unity engine: Object, the root of engine objects (Instantiate, Destroy, Find, null checks).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Cloner.Clone(original, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Clone(original, position);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Scene.DestroyObject(go);
            else if (obj is Component c && !(c is Transform)) Scene.DestroyComponent(c);
            else if (!ReferenceEquals(obj, null)) obj.destroyed = true;
        }

        public static void Destroy(Object obj, float t) => Scene.DestroyLater(obj, t);

        public static T[] FindObjectsOfType<T>() where T : class
        {
            var found = new List<T>();
            foreach (var c in Scene.components)
                if (c is T t && c.gameObject.activeInHierarchy) found.Add(t);
            return found.ToArray();
        }
    }
}

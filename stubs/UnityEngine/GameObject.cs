// Stand-in for the Unity engine: GameObject, a named, activatable holder of components in the scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dying;
        bool active;

        public GameObject(string name = "GameObject") : this(name, true) { }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            this.active = active;
            Scene.objects.Add(this);
            Attach(new Transform());
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            Scene.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Adds the components the type requires first, and those they require in turn.
        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.requiredComponent != null && GetComponentOfType(r.requiredComponent) == null && !r.requiredComponent.IsAbstract)
                    AddComponent(r.requiredComponent);
            return Attach((Component)Activator.CreateInstance(type, true));
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Scene.components.Add(c);
            if (c is Behaviour b) Scene.Refresh(b);
            return c;
        }

        internal Component GetComponentOfType(Type type) => components.Find(type.IsInstanceOfType);

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            var t = GetComponent<T>();
            if (t != null) return t;
            foreach (var child in transform.children)
            {
                t = child.gameObject.GetComponentInChildren<T>();
                if (t != null) return t;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo zero = null, one = null;
                for (var type = c.GetType(); type != null && (zero == null || one == null); type = type.BaseType)
                    foreach (var m in type.GetMethods(Scene.Declared))
                    {
                        if (m.Name != methodName) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 && zero == null) zero = m;
                        if (n == 1 && one == null) one = m;
                    }
                if (one != null && (value != null || zero == null)) Scene.Call(one, c, new[] { value });
                else if (zero != null) Scene.Call(zero, c, null);
            }
        }
    }
}

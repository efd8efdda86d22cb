// Stand-in for the Unity engine: the scene and player loop (frames, lifecycle messages, coroutines, destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object wait;
        internal int frame;
        internal double time;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    /// <summary>The host's handle on the stand-in engine: runs frames and empties the scene.</summary>
    public static class Scene
    {
        internal const BindingFlags Declared =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const double Eps = 1e-6;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> pending = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int frame;

        public static IReadOnlyList<GameObject> Objects => objects.ToArray();

        public static void RunFrame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.clock += deltaTime;
            foreach (var c in components.ToArray())
                if (c is Behaviour b && !b.started && Running(b)) { b.started = true; Message(b, "Start"); }
            foreach (var c in components.ToArray())
                if (c is Behaviour b && b.started && Running(b)) Message(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.frame < frame && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var p in pending.ToArray())
                if (Time.clock >= p.due - Eps) { pending.Remove(p); Object.Destroy(p.obj); }
        }

        public static void Clear()
        {
            for (int i = objects.Count - 1; i >= 0; i--)
                if (i < objects.Count) DestroyObject(objects[i]);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            pending.Clear();
            Time.clock = 0;
            Time.deltaTime = 0;
            frame = 0;
        }

        static bool Running(Behaviour b) => !b.destroyed && b.m_Enabled && b.go.activeInHierarchy;

        static bool Ready(Coroutine c) => c.wait switch
        {
            WaitForSeconds w => Time.clock >= c.time + w.seconds - Eps,
            Coroutine other => other.done,
            _ => true,
        };

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(Declared))
                    if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length == parameters) { found = m; break; }
            return methods[key] = found;
        }

        internal static object Call(MethodInfo m, object target, object[] args) =>
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

        static void Message(Behaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, 0);
            // Start may be a coroutine, as in Unity.
            if (m != null && Call(m, b, null) is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable in line with its enabled flag and its object's activity.
        internal static void Refresh(Behaviour b)
        {
            if (b.destroyed || b.go.dying) return;
            bool active = b.go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake");
                if (b.destroyed) return;
                active = b.go.activeInHierarchy;
            }
            if (!active && b is MonoBehaviour mb) StopCoroutines(mb);
            bool live = active && b.m_Enabled;
            if (live == b.live) return;
            b.live = live;
            Message(b, live ? "OnEnable" : "OnDisable");
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b) Refresh(b);
            foreach (var child in go.transform.children.ToArray())
                RefreshTree(child.gameObject);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (routine == null || !owner || !owner.go.activeInHierarchy) { c.done = true; return c; }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch { c.done = true; throw; }
            if (c.done) return;
            if (!more) { c.done = true; return; }
            c.wait = c.routine.Current;
            c.frame = frame;
            c.time = Time.clock;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines)
                if (c.owner == owner) c.done = true;
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) pending.Add((obj, Time.clock + t));
        }

        internal static void DestroyObject(GameObject go)
        {
            if (ReferenceEquals(go, null) || go.destroyed || go.dying) return;
            go.dying = true;
            foreach (var c in go.components.ToArray()) Teardown(c);
            foreach (var child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
            go.transform.parent = null;
            foreach (var c in go.components) { c.destroyed = true; components.Remove(c); }
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (ReferenceEquals(c, null) || c.destroyed || c.go.dying) return;
            Teardown(c);
            c.destroyed = true;
            c.go.components.Remove(c);
            components.Remove(c);
        }

        static void Teardown(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (b is MonoBehaviour mb) StopCoroutines(mb);
            if (b.live) { b.live = false; Message(b, "OnDisable"); }
            if (b.awoken) Message(b, "OnDestroy");
        }
    }
}

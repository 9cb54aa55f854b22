// Stand-in for the game engine's core API (namespace UnityEngine): scene objects, components, frame time,
// colours and the engine's frame loop, only as far as DataInfoPanel and its example use them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        private readonly List<Component> _components = new List<Component>();

        public string name;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's behaviours,
        /// which this stub never does.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Unity calls Awake on a new behaviour at once; this stub calls nothing here, and
        /// FrameLoop.Tick calls only Start and Update.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.Attach(this);
            _components.Add(c);
            return c;
        }

        internal IEnumerable<Component> Components => _components;
    }

    public class Component
    {
        public GameObject gameObject { get; private set; }
        public Transform transform => gameObject.transform;

        internal void Attach(GameObject owner) => gameObject = owner;

        public T GetComponent<T>() where T : class
        {
            foreach (var c in gameObject.Components)
                if (c is T t) return t;
            return null;
        }

        /// <summary>
        /// This object's and its descendants' components, depth first; those on objects inactive in
        /// the hierarchy only when <paramref name="includeInactive"/> is set.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            var found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        private static void Collect<T>(Transform t, List<T> found, bool includeInactive) where T : class
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.Components)
                if (c is T x) found.Add(x);
            foreach (var child in t.Children)
                Collect(child, found, includeInactive);
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> _children = new List<Transform>();

        public Transform parent { get; private set; }

        internal Transform(GameObject owner) => Attach(owner);

        public Transform root => parent == null ? this : parent.root;

        internal IEnumerable<Transform> Children => _children;

        public void SetParent(Transform newParent)
        {
            parent?._children.Remove(this);
            parent = newParent;
            newParent?._children.Add(this);
        }

        /// <summary>The first direct child with this name, or null.</summary>
        public Transform Find(string n) => _children.Find(c => c.gameObject.name == n);

        public Transform GetChild(int index) => _children[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    /// <summary>The engine's frame loop over one object tree.</summary>
    public static class FrameLoop
    {
        /// <summary>Runs one frame: Start once on each behaviour not yet started, then Update, on active objects.</summary>
        public static void Tick(GameObject root, float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = new List<MonoBehaviour>();
            Collect(root.transform, behaviours);
            foreach (var b in behaviours)
            {
                if (b.started) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours)
                if (b.gameObject.activeInHierarchy) Call(b, "Update");
        }

        private static void Collect(Transform t, List<MonoBehaviour> found)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (var c in t.gameObject.Components)
                if (c is MonoBehaviour m) found.Add(m);
            foreach (var child in t.Children)
                Collect(child, found);
        }

        private static void Call(MonoBehaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null);
    }
}

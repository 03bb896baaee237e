// Stand-in for the Unity engine: GameObject (components, activation, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active;
        readonly Transform tr;

        public GameObject(string name) : this(name, false, true)
        {
        }

        // typeof(RectTransform) makes the transform a RectTransform; other types are added as components.
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            foreach (var type in components)
                if (type != typeof(RectTransform))
                    AddComponent(type);
        }

        internal GameObject(string name, bool rect, bool active)
        {
            this.name = name;
            this.active = active;
            tr = rect ? new RectTransform() : new Transform();
            Attach(tr);
            EngineHost.Objects.Add(this);
        }

        public Transform transform => tr;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            tr.Wake();
        }

        internal Component Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            EngineHost.Components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var c = Attach((Component)Activator.CreateInstance(type, true));
            (c as MonoBehaviour)?.Refresh();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (!c.destroyed && c is T found)
                    return found;
            return default(T);
        }

        // The object itself first, then its children depth first; inactive ones only when asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (var c in go.components)
                if (!c.destroyed && c is T item)
                    found.Add(item);
            foreach (var child in go.tr.children)
                Collect(child.gameObject, includeInactive, found);
        }

        // Active objects only; "a/b" is b whose parent is a, "/a" a root.
        public static GameObject Find(string name)
        {
            var path = name.Split('/');
            foreach (var go in EngineHost.Objects)
                if (!go.destroyed && go.activeInHierarchy && Matches(go.tr, path, path.Length - 1))
                    return go;
            return null;
        }

        static bool Matches(Transform t, string[] path, int i)
        {
            if (i < 0)
                return true;
            if (path[i].Length == 0 && i == 0)
                return t == null;
            return t != null && t.gameObject.name == path[i] && Matches(t.parent, path, i - 1);
        }

        /// <summary>
        /// In this stub, a method name that no component declares is silently ignored, and the same
        /// holds for the value overload; with its default options, Unity logs an error that the
        /// message has no receiver.
        /// </summary>
        public void SendMessage(string methodName) => Send(methodName, null);

        public void SendMessage(string methodName, object value) => Send(methodName, new[] { value });

        // Every MonoBehaviour of an active object; the method may take the value or nothing.
        void Send(string methodName, object[] args)
        {
            if (!activeInHierarchy)
                return;
            foreach (var c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour))
                    continue;
                var method = args != null ? MonoBehaviour.FindMethod(c.GetType(), methodName, 1) : null;
                if (method != null)
                    EngineHost.Call(c, method, args);
                else
                    EngineHost.Call(c, MonoBehaviour.FindMethod(c.GetType(), methodName, 0));
            }
        }
    }
}

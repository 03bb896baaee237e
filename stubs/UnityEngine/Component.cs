// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (lifecycle messages, Invoke, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value)
                    return;
                enabledSelf = value;
                (this as MonoBehaviour)?.Refresh();
            }
        }

        public bool isActiveAndEnabled => enabledSelf && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // The lifecycle methods a script declares, looked up once per type, any visibility.
        internal sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy;
        }

        static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();

        internal bool awoken, started, live;

        internal Messages Lifecycle
        {
            get
            {
                var type = GetType();
                if (!messages.TryGetValue(type, out var m))
                    messages[type] = m = new Messages
                    {
                        Awake = FindMethod(type, "Awake", 0), OnEnable = FindMethod(type, "OnEnable", 0),
                        Start = FindMethod(type, "Start", 0), FixedUpdate = FindMethod(type, "FixedUpdate", 0),
                        Update = FindMethod(type, "Update", 0), LateUpdate = FindMethod(type, "LateUpdate", 0),
                        OnDisable = FindMethod(type, "OnDisable", 0), OnDestroy = FindMethod(type, "OnDestroy", 0),
                    };
                return m;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters)
                        return m;
            return null;
        }

        // Awake once the object is active in the hierarchy (not while a scene is being built),
        // then OnEnable/OnDisable whenever "enabled and active" changes.
        internal void Refresh()
        {
            if (destroyed || EngineHost.Building)
                return;
            if (!awoken && owner.activeInHierarchy)
            {
                awoken = true;
                EngineHost.Call(this, Lifecycle.Awake);
            }
            bool on = awoken && !destroyed && isActiveAndEnabled;
            if (on != live)
            {
                live = on;
                EngineHost.Call(this, on ? Lifecycle.OnEnable : Lifecycle.OnDisable);
            }
        }

        public void Invoke(string methodName, float time)
        {
            var method = FindMethod(GetType(), methodName, 0);
            if (method == null)
                EngineHost.Log("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
            else
                EngineHost.Invocations.Add(new EngineHost.Invocation { Target = this, Method = method, Due = Time.time + time });
        }

        // Runs to the first yield at once; the rest is resumed frame by frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!owner.activeInHierarchy)
            {
                EngineHost.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            co.Advance();
            if (!co.done)
                EngineHost.Coroutines.Add(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var method = FindMethod(GetType(), methodName, 0);
            if (method == null)
            {
                EngineHost.Log("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }
    }
}

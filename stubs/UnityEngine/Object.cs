// Stand-in for the Unity engine: Object (null-equality of destroyed objects, Instantiate, Destroy, DontDestroyOnLoad, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        static bool Gone(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, t => { t.localPosition = position; t.localRotation = rotation; });
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj != null)
                EngineHost.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyObject(Object obj) => Destroy(obj);

        // Only a root object is kept: a scene load destroys roots that are not marked.
        public static void DontDestroyOnLoad(Object target)
        {
            // A child object gets the mark without any message, yet a scene load still ends it
            // along with its root; Unity warns that only root objects can be kept.
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.keep = true;
        }

        // Components of active objects only, as in the engine.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var c in EngineHost.Components)
                if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
                    found.Add(c);
            return found.ToArray();
        }

        // Copies the whole hierarchy of the original's game object, then wakes the copy.
        static Object Clone(Object original, Action<Transform> place)
        {
            // An original that is neither a GameObject nor a Component, such as a
            // ScriptableObject, fails this cast here, while Unity clones such objects too.
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var copy = CopyObject(source, null, map, pairs);
            foreach (var (from, to) in pairs)
                CopyFields(from, to, from.GetType(), map);
            copy.name = source.name + "(Clone)";
            if (place != null)
                place(copy.transform);
            else
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
            }
            copy.transform.Wake();
            return (Object)map[original];
        }

        static GameObject CopyObject(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform, source.activeSelf);
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyFrom(source.transform);
            copy.transform.Link(parent);
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var to = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = to;
                pairs.Add((c, to));
            }
            foreach (var child in source.transform.children)
                CopyObject(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        // The engine's own base classes hold identity and links, not copied; Behaviour.enabled is.
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Behaviour))
                    ((Behaviour)to).enabledSelf = ((Behaviour)from).enabledSelf;
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
                    continue;
                // Every instance field is copied here, private and non-serialized ones included,
                // while Unity copies only serialized fields, so other fields start from their
                // initializers.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (map.TryGetValue(value, out var mapped))
                return mapped;
            if (value is Object)
                return value;
            var type = value.GetType();
            if (value is Delegate d)
            {
                Delegate result = null;
                foreach (var call in d.GetInvocationList())
                    result = Delegate.Combine(result, call.Target is Object target && map.TryGetValue(target, out var to)
                        ? Delegate.CreateDelegate(type, to, call.Method) : call);
                return result;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    copy.Add(Remap(item, map));
                return copy;
            }
            if (type.Assembly == typeof(Object).Assembly)
            {
                var copy = Activator.CreateInstance(type, true);
                map[value] = copy;
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // No Awake or OnEnable is called on the new asset here, while Unity calls both when it
            // creates a ScriptableObject.
            var created = (T)Activator.CreateInstance(typeof(T), true);
            EngineHost.Assets.Add(created);
            return created;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

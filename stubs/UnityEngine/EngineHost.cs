// Stand-in for the Unity engine: the host's side of it (not Unity's API): frame loop, scene building hook, settings.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameStep = 1f / 60f;

        public static string DataPath;
        public static SystemLanguage Language = SystemLanguage.English;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // SceneManager calls it to have the host build the named scene.
        public static Action<string> BuildScene;

        // Called after a script sets an Animator parameter or plays a state: (animator, name).
        public static Action<Animator, string> AnimatorChanged;

        // Every print of the stand-ins goes here.
        public static Action<string> Log = Console.WriteLine;

        internal sealed class Invocation
        {
            public MonoBehaviour Target;
            public MethodInfo Method;
            public float Due;
        }

        // Live objects and components in creation order.
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<ScriptableObject> Assets = new List<ScriptableObject>();
        internal static readonly List<Invocation> Invocations = new List<Invocation>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();

        internal static bool Building;      // while the host builds a scene, Awake/OnEnable wait
        internal static int FrameCount;     // frames begun
        internal static float Now;          // Time.time
        internal static string SceneName = "";
        static string pendingScene;
        static AsyncOperation pendingLoad;

        // Starts; FixedUpdate; Update; due Invokes; coroutines; LateUpdate; Destroys; a pending scene load
        // (and what its Awakes destroyed, so those never start).
        public static void Step()
        {
            FrameCount++;
            KeysDown.Clear();
            KeysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            foreach (var b in Behaviours())
                if (b.awoken && !b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Call(b, b.Lifecycle.Start);
                }
            Each(m => m.FixedUpdate);
            Each(m => m.Update);
            RunInvocations();
            foreach (var co in Coroutines.ToArray())
                co.Resume();
            Coroutines.RemoveAll(co => co.done);
            Each(m => m.LateUpdate);
            RunDestroys();
            if (LoadPendingScene())
                RunDestroys();
            Objects.RemoveAll(o => o.destroyed);
            Components.RemoveAll(c => c.destroyed);
            Now = (float)(FrameCount * (double)FrameStep);
            KeysDown.Clear();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Step();
        }

        // Input.GetKeyDown(key) is true during the next frame only.
        public static void PressKey(KeyCode key) => keysPressed.Add(key);

        // Destroys every object and clears the state of the stand-ins; settings back to defaults (Log is kept).
        // Other stand-ins clear their own static state in a static method named ResetState.
        public static void Reset()
        {
            foreach (var c in Components)
                c.destroyed = true;
            foreach (var o in Objects)
                o.destroyed = true;
            foreach (var a in Assets)
                a.destroyed = true;
            Objects.Clear();
            Components.Clear();
            Assets.Clear();
            Invocations.Clear();
            Coroutines.Clear();
            KeysDown.Clear();
            keysPressed.Clear();
            destroys.Clear();
            Building = false;
            FrameCount = 0;
            Now = 0f;
            SceneName = "";
            pendingScene = null;
            pendingLoad = null;
            DataPath = null;
            Language = SystemLanguage.English;
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            BuildScene = null;
            AnimatorChanged = null;
            Input.mousePosition = Vector3.zero;
            foreach (var type in typeof(EngineHost).Assembly.GetTypes())
                if (!type.ContainsGenericParameters)
                    type.GetMethod("ResetState", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null)?.Invoke(null, null);
        }

        // The top-level objects kept by DontDestroyOnLoad (the host looks objects up through them).
        public static GameObject[] KeptObjects() => Roots(true);

        internal static GameObject[] Roots(bool kept)
        {
            return Objects.FindAll(o => !o.destroyed && o.transform.parent == null && o.keep == kept).ToArray();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var c in Components)
                if (c is MonoBehaviour b)
                    list.Add(b);
            return list;
        }

        static void Each(Func<MonoBehaviour.Messages, MethodInfo> pick)
        {
            foreach (var b in Behaviours())
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                    Call(b, pick(b.Lifecycle));
        }

        // An exception in a script is printed and the frame goes on, as in the engine.
        internal static void Call(object target, MethodInfo method, object[] args = null)
        {
            if (method == null)
                return;
            try
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        // The message and the script's frames, up to where the engine called in.
        internal static void Report(Exception e)
        {
            var text = new System.Text.StringBuilder(e.GetType().Name + ": " + e.Message);
            foreach (var line in (e.StackTrace ?? "").Split('\n'))
            {
                if (line.Contains("System.Reflection.") || line.Contains("InvokeStub_"))
                    break;
                text.Append('\n').Append(line.TrimEnd());
            }
            Log(text.ToString());
        }

        const float Epsilon = 1e-4f;

        static void RunInvocations()
        {
            var due = Invocations.FindAll(i => Now >= i.Due - Epsilon);
            due.Sort((a, b) => a.Due.CompareTo(b.Due));
            foreach (var i in due)
            {
                Invocations.Remove(i);
                if (!i.Target.destroyed)
                    Call(i.Target, i.Method);
            }
        }

        internal static void QueueDestroy(Object target, float due) => destroys.Add((target, due));

        static void RunDestroys()
        {
            for (int i = 0; i < destroys.Count; i++)
                if (Now >= destroys[i].due - Epsilon)
                {
                    var target = destroys[i].target;
                    destroys.RemoveAt(i);
                    DestroyNow(target);
                    i = -1;
                }
        }

        // OnDisable then OnDestroy, children with their parent; a Transform cannot be destroyed alone.
        static void DestroyNow(Object target)
        {
            if (target.destroyed)
                return;
            if (target is GameObject go)
            {
                var all = go.GetComponentsInChildren<Component>(true);
                go.transform.Link(null);
                foreach (var c in all)
                    if (c is MonoBehaviour b && b.live)
                    {
                        b.live = false;
                        Call(b, b.Lifecycle.OnDisable);
                    }
                foreach (var c in all)
                {
                    if (c is MonoBehaviour b && b.awoken)
                        Call(b, b.Lifecycle.OnDestroy);
                    c.destroyed = true;
                    c.gameObject.destroyed = true;
                }
            }
            else if (target is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b)
                {
                    if (b.live)
                    {
                        b.live = false;
                        Call(b, b.Lifecycle.OnDisable);
                    }
                    if (b.awoken)
                        Call(b, b.Lifecycle.OnDestroy);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (!(target is Component))
                target.destroyed = true;
        }

        internal static void RequestScene(string name, AsyncOperation load)
        {
            pendingScene = name;
            pendingLoad = load;
        }

        // Every root not kept by DontDestroyOnLoad ends, the host builds the scene, then its objects wake.
        static bool LoadPendingScene()
        {
            if (pendingScene == null)
                return false;
            var name = pendingScene;
            var load = pendingLoad;
            pendingScene = null;
            pendingLoad = null;
            foreach (var go in Objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keep)
                    DestroyNow(go);
            SceneName = name;
            Building = true;
            try
            {
                BuildScene?.Invoke(name);
            }
            finally
            {
                Building = false;
            }
            foreach (var c in Components.ToArray())
                (c as MonoBehaviour)?.Refresh();
            if (load != null)
            {
                load.progress = 1f;
                load.isDone = true;
            }
            return true;
        }
    }
}

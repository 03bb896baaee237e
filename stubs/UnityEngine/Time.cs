// Stand-in for the Unity engine: Time (fixed frame step), Input (set by the host) and KeyCode.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => EngineHost.FrameStep;

        public static float fixedDeltaTime => EngineHost.FrameStep;

        public static float time => EngineHost.Now;
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        // The host moves the mouse (Unity's is read-only).
        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) => EngineHost.KeysDown.Contains(key);
    }
}

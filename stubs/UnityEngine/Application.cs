// Stand-in for the Unity engine: Application (a desktop player; paths and settings from EngineHost) and Debug.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17,
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Korean = 23,
        Russian = 30,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static string dataPath => EngineHost.DataPath;

        public static string streamingAssetsPath => EngineHost.DataPath + "/StreamingAssets";

        public static string persistentDataPath => EngineHost.DataPath + "/Persistent";

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage => EngineHost.Language;

        public static NetworkReachability internetReachability => EngineHost.Reachability;

        /// <summary>
        /// The name is fixed here, while Unity returns the product name set in the player settings.
        /// </summary>
        public static string productName => "Game";

        /// <summary>
        /// This call only logs the address here, while Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Log("OpenURL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Log(message == null ? "Null" : message.ToString());

        public static void LogWarning(object message) => Log(message);
    }
}

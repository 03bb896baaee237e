// Stand-in for the Unity engine: SceneManager, Scene and AsyncOperation (scenes are built by the host).
namespace UnityEngine
{
    public class AsyncOperation
    {
        public float progress { get; internal set; }

        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        public string name { get; }

        // Its top-level objects, inactive ones too (those kept by DontDestroyOnLoad are not in it).
        public GameObject[] GetRootGameObjects() => EngineHost.Roots(false);
    }

    public static class SceneManager
    {
        // The current scene ends at the end of this frame.
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName, null);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineHost.RequestScene(sceneName, op);
            return op;
        }

        public static Scene GetActiveScene() => new Scene(EngineHost.SceneName);
    }
}

// Stand-in for Unity's UnityEngine.SceneManagement (the engine is not on this machine): scenes are built by the
// builders that the start registers with Player.RegisterScene; loads happen at the end of the frame.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Player.ActiveScene;

        public static Scene GetSceneByName(string name) => Player.LoadedScenes.FirstOrDefault(s => s.name == name);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var op = LoadSceneAsync(sceneName, mode);
            if (op != null) op.progressValue = 0.9f; // loads at the end of this frame
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not registered.");
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        internal static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Player.Scenes.ContainsKey(sceneName)) return null;
            var op = new AsyncOperation();
            Player.SceneLoads.Add((sceneName, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.name == null) return null;
            var op = new AsyncOperation();
            Player.SceneUnloads.Add((scene, op));
            return op;
        }
    }
}

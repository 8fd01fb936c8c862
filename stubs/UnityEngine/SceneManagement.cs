// Stand-in for Unity (UnityEngine.SceneManagement): SceneManager and Scene over the engine's registered scenes.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded { get { return true; } }
        public bool IsValid() { return true; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return Engine.buildOrder.Count; } }

        public static Scene GetActiveScene() { return Engine.activeScene; }
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
            Engine.pendingOp = null;
        }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(Engine.buildOrder[sceneBuildIndex]); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.pendingScene = sceneName;
            Engine.pendingOp = op;
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(Engine.buildOrder[sceneBuildIndex]); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }
    }
}

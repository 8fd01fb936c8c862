// Stand-in for Unity (UnityEngine.SceneManagement): SceneManager and Scene over the engine's registered scenes.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Unlike Unity's Scene, this stub offers a public constructor from name and build index.
        /// </summary>
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.activeScene; }
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
            Engine.pendingOp = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.pendingScene = sceneName;
            Engine.pendingOp = op;
            return op;
        }
    }
}

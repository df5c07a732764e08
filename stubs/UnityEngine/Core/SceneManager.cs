// Stands in for UnityEngine.SceneManagement: the active scene and scene loads, carried out by the host at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;

        public string name
        {
            get { return sceneName; }
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { sceneName = Engine.activeScene };
        }

        public static void LoadScene(string sceneName)
        {
            Engine.QueueSceneLoad(sceneName, null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            string name = NameOf(sceneBuildIndex);
            if (name != null)
            {
                LoadScene(name);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.QueueSceneLoad(sceneName, op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            string name = NameOf(sceneBuildIndex);
            return name == null ? null : LoadSceneAsync(name);
        }

        static string NameOf(int index)
        {
            if (index < 0 || index >= Engine.SceneNames.Count)
            {
                Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return Engine.SceneNames[index];
        }
    }
}

// Stand-in for the Unity engine's scene management: scenes are what the host registered
// (Host.RegisterScene); a load happens at the end of the frame, as the engine does it.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;

        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            Scene s;
            s.sceneName = Engine.activeScene;
            return s;
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        // Reports progress 0.9 until allowSceneActivation lets it load.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.RequestScene(sceneName);
        }
    }
}

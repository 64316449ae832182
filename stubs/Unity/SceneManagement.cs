// Stand-in for Unity's scene manager: the active scene's name and its root objects; LoadScene takes effect at
// the end of the frame, keeping the objects marked DontDestroyOnLoad and running the host's builder of the scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            return Engine.objects.FindAll(g => g.transform.parent == null && g.InScene).ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }

        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}

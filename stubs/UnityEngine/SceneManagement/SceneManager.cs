// Stand-in for Unity's SceneManager and AsyncOperation. Scenes have no content of their own: a load
// happens at the end of the frame and destroys every root object not marked DontDestroyOnLoad.
namespace UnityEngine
{
    public class AsyncOperation
    {
        // Reaches 1 when the load is done, on a later frame.
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.s_pendingLoad = new AsyncOperation();
            return Engine.s_pendingLoad;
        }
    }
}

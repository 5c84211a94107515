// Stand-in for the Unity engine: SceneManager. Scene files do not exist; a load destroys the roots not kept
// by DontDestroyOnLoad and raises sceneLoaded, whose handler (the start's scene table) builds the new roots.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string scenePath;
        // The path as given to LoadScene (there are no scene files).
        public string path => scenePath ?? "";
        public string name
        {
            get
            {
                if (scenePath == null) return "";
                int i = scenePath.LastIndexOf('/');
                return i < 0 ? scenePath : scenePath.Substring(i + 1);
            }
        }
        public bool isLoaded => scenePath != null;
    }

    public static class SceneManager
    {
        static Scene active;
        static AsyncOperation pending;
        static string pendingPath;

        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        // Completes at the start of the next frame, as in Unity.
        public static void LoadScene(string sceneName)
        {
            pending = new AsyncOperation { progress = 0.9f };
            pendingPath = sceneName;
        }

        // Progress rises by 0.3 a frame to 0.9, then the switch waits for allowSceneActivation.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending = new AsyncOperation();
            pendingPath = sceneName;
            return pending;
        }

        internal static void FrameStart()
        {
            if (pending == null) return;
            if (pending.progress < 0.9f) pending.progress = Mathf.Min(0.9f, pending.progress + 0.3f);
            if (pending.progress < 0.9f || !pending.allowSceneActivation) return;
            AsyncOperation op = pending;
            string path = pendingPath;
            pending = null;
            pendingPath = null;
            Engine.UnloadSceneRoots();
            active = new Scene { scenePath = path };
            op.progress = 1f;
            op.isDone = true;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void ResetState()
        {
            pending = null;
            pendingPath = null;
            active = default;
            sceneLoaded = null;
        }
    }
}

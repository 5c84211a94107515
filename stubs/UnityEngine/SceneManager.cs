// Stand-in for the Unity engine: SceneManager. Scene files do not exist; a load destroys the roots not kept
// by DontDestroyOnLoad and raises sceneLoaded, whose handler (the start's scene table) builds the new roots.
using System;
using System.Collections.Generic;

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
    }

    public static class SceneManager
    {
        // Loads run one after the other, as in Unity: only the first in line makes progress.
        static readonly List<(AsyncOperation op, string path)> queue = new List<(AsyncOperation, string)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Completes at the start of the next frame, as in Unity.
        public static void LoadScene(string sceneName) => queue.Add((new AsyncOperation { progress = 0.9f }, sceneName));

        // Progress rises by 0.3 a frame to 0.9, then the switch waits for allowSceneActivation.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            queue.Add((op, sceneName));
            return op;
        }

        internal static void FrameStart()
        {
            if (queue.Count == 0) return;
            var (op, path) = queue[0];
            if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
            if (op.progress < 0.9f || !op.allowSceneActivation) return;
            queue.RemoveAt(0);
            Engine.UnloadSceneRoots();
            op.progress = 1f;
            op.isDone = true;
            sceneLoaded?.Invoke(new Scene { scenePath = path }, LoadSceneMode.Single);
        }

        internal static void ResetState()
        {
            queue.Clear();
            sceneLoaded = null;
        }
    }
}

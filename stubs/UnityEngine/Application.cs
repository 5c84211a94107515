// Stand-in for the Unity engine: Application, Screen and LayerMask.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // GAME_DATA_DIR, else ./save in the working directory; created on first use.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;

        // Nothing opens here; the address is logged.
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        // OnApplicationQuit to every component, then the run ends.
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            Engine.HasQuit = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5,
        };
        static int nextUser = 8;

        // Built-in names keep Unity's numbers; any other name gets the next user layer, the same every time.
        public static int NameToLayer(string layerName)
        {
            lock (layers)
            {
                if (layerName == null) return -1;
                if (!layers.TryGetValue(layerName, out int n))
                {
                    if (nextUser > 31) return -1;
                    layers[layerName] = n = nextUser++;
                }
                return n;
            }
        }
    }
}

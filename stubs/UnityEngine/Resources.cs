// Stand-in for the Unity engine: Resources.Load from the build output's Resources folder, and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        // The file is picked by the asked type; letter case is matched loosely; a missing file gives null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string[] exts;
            // Each type is looked up only under these extensions: text as .json or .txt, sprites
            // and textures as .png, audio as .wav. Any other type gives null. Unity instead loads
            // any imported file format into its asset type, and a .mat file here loads as a new,
            // empty Material.
            if (type == typeof(TextAsset)) exts = new[] { ".json", ".txt" };
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) exts = new[] { ".prefab" };
            else if (type == typeof(Sprite) || type == typeof(Texture2D)) exts = new[] { ".png" };
            else if (type == typeof(AudioClip)) exts = new[] { ".wav" };
            else if (type == typeof(Material)) exts = new[] { ".mat" };
            else return null;

            string file = null;
            foreach (string ext in exts)
                if ((file = Resolve(path + ext)) != null) break;
            if (file == null) return null;

            if (cache.TryGetValue((file, type), out Object hit) && hit != null) return hit;
            Object result;
            if (type == typeof(TextAsset)) result = new TextAsset(File.ReadAllBytes(file));
            else if (type == typeof(Sprite)) result = Sprite.FromFile(file);
            else if (type == typeof(AudioClip)) result = AudioClip.FromFile(file);
            else if (type == typeof(Texture2D)) result = Texture2D.FromFile(file);
            else if (type == typeof(Material)) result = new Material();
            else
            {
                GameObject prefab = LoadPrefab(file);
                result = type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            if (result == null) return null;
            if (!(result is GameObject || result is Component)) result.name = Path.GetFileNameWithoutExtension(file);
            cache[(file, type)] = result;
            return result;
        }

        // A prefab is a template held inactive outside the scene; Instantiate copies it.
        static GameObject LoadPrefab(string file)
        {
            if (cache.TryGetValue((file, typeof(GameObject)), out Object hit)) return (GameObject)hit;
            GameObject prefab = Prefab.Parse(File.ReadAllText(file), file);
            cache[(file, typeof(GameObject))] = prefab;
            return prefab;
        }

        // Each path segment matched exactly if it exists, else ignoring case.
        static string Resolve(string relative)
        {
            string dir = Root;
            string[] parts = relative.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                bool last = i == parts.Length - 1;
                string exact = Path.Combine(dir, parts[i]);
                if (last ? File.Exists(exact) : Directory.Exists(exact)) { dir = exact; continue; }
                if (!Directory.Exists(dir)) return null;
                string found = null;
                IEnumerable<string> entries = last ? Directory.EnumerateFiles(dir) : Directory.EnumerateDirectories(dir);
                foreach (string e in entries)
                    if (string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase)) { found = e; break; }
                if (found == null) return null;
                dir = found;
            }
            return dir;
        }

        internal static void ClearCache() => cache.Clear();
    }
}

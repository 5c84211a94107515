// Stand-in for the Unity engine: Texture, Texture2D (PNG/JPEG size only, no pixels) and Sprite.
using System;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the size of PNG or JPEG bytes; anything else is refused (false, size kept).</summary>
        public bool LoadImage(byte[] data)
        {
            if (!ImageSize(data, out int w, out int h)) return false;
            width = w;
            height = h;
            return true;
        }

        /// <summary>A texture from an image file; null when the file is not PNG or JPEG.</summary>
        public static Texture2D FromFile(string path)
        {
            var t = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(path) };
            return t.LoadImage(File.ReadAllBytes(path)) ? t : null;
        }

        static int Big16(byte[] d, int at) => d[at] << 8 | d[at + 1];
        static int Big32(byte[] d, int at) => Big16(d, at) << 16 | Big16(d, at + 2);

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (d.Length >= 24 && d.AsSpan(0, 8).SequenceEqual(png) && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
            {
                w = Big32(d, 16);
                h = Big32(d, 20);
                return w > 0 && h > 0;
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            // JPEG: walk the segments to a start-of-frame marker (C0..CF but C4, C8, CC), which holds the size.
            for (int p = 2; p + 9 <= d.Length;)
            {
                if (d[p] != 0xFF) return false;
                int marker = d[p + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = Big16(d, p + 5);
                    w = Big16(d, p + 7);
                    return w > 0 && h > 0;
                }
                p += 2 + Big16(d, p + 2);
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>A sprite over a part of a texture (the pivot is not kept).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };

        /// <summary>A sprite over the whole image of a file, pivot at the centre; null when not PNG or JPEG.</summary>
        public static Sprite FromFile(string path)
        {
            var t = Texture2D.FromFile(path);
            if (t == null) return null;
            var s = Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            s.name = t.name;
            return s;
        }
    }
}

// Stand-in for the Unity engine: AudioSource and AudioClip (nothing is heard; playing follows the unscaled clock and the clip's length).
using System;
using System.IO;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A clip from a .wav file, its length read from the header; null when the file is not WAV.</summary>
        public static AudioClip FromFile(string path)
        {
            byte[] d = File.ReadAllBytes(path);
            if (d.Length < 12 || Tag(d, 0) != "RIFF" || Tag(d, 8) != "WAVE") return null;
            int byteRate = 0;
            for (int p = 12; p + 8 <= d.Length;)
            {
                string id = Tag(d, p);
                int size = BitConverter.ToInt32(d, p + 4);
                if (id == "fmt " && p + 20 <= d.Length) byteRate = BitConverter.ToInt32(d, p + 16);
                else if (id == "data" && byteRate > 0)
                    return new AudioClip { name = Path.GetFileNameWithoutExtension(path), length = (float)size / byteRate };
                p += 8 + size + (size & 1);
            }
            return null;
        }

        static string Tag(byte[] d, int at) => System.Text.Encoding.ASCII.GetString(d, at, 4);
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;

        // Play state is not serialized: a copy starts silent. startedAt is when the clip's time 0 is (or
        // was) heard; seek is the position the next Play starts from.
        [NonSerialized] bool playing;
        [NonSerialized] double startedAt;
        [NonSerialized] float seek;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        // Sound runs on unscaled time, as Unity's does.
        static double Now => Time.unscaledTime;

        float Elapsed => (float)(Now - startedAt);

        // True from Play (or PlayDelayed) until the clip has played out, for ever when looping.
        public bool isPlaying => playing && m_Clip != null && (m_Loop || Elapsed < m_Clip.length);

        public float time
        {
            get
            {
                if (!playing) return seek;
                if (!isPlaying) return 0;
                float t = Math.Max(Elapsed, 0);
                return m_Loop && m_Clip.length > 0 ? t % m_Clip.length : t;
            }
            set
            {
                seek = value;
                if (playing) startedAt = Now - value;
            }
        }

        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            playing = true;
            startedAt = Now + delay - seek;
            seek = 0;
        }

        public void Stop()
        {
            playing = false;
            seek = 0;
        }

        // m_PlayOnAwake plays whenever the source becomes enabled; disabling it stops the sound.
        void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null) Play();
        }

        void OnDisable() => Stop();
    }
}

// Stand-in for the Unity engine: AudioSource, AudioClip and AudioListener (nothing is heard; playing lasts the clip's length).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// AudioClip holds only a name and a length in seconds, which FromWavFile reads from a WAVE
    /// file's fmt and data chunks. AudioSource produces no sound: it records start times on
    /// Time.unscaledTime, so isPlaying turns false once the clip's length has passed, unless the
    /// source loops. One-shots push a separate end time forward. AudioListener only stores a static
    /// volume.
    /// </summary>
    public class AudioClip : Object
    {
        float m_Length;

        internal AudioClip()
        {
        }

        public float length { get { return m_Length; } }

        void Set(string clipName, int lengthSamples, int sampleRate)
        {
            name = clipName;
            m_Length = sampleRate > 0 ? (float)lengthSamples / sampleRate : 0f;
        }

        /// <summary>A clip named after the file, its length read from the RIFF header; null if the file is not a WAVE.</summary>
        internal static AudioClip FromWavFile(string path)
        {
            using (var r = new BinaryReader(File.OpenRead(path)))
            {
                if (r.BaseStream.Length < 12 || new string(r.ReadChars(4)) != "RIFF")
                    return null;
                r.ReadInt32();
                if (new string(r.ReadChars(4)) != "WAVE")
                    return null;
                int channels = 1, rate = 0, bits = 16;
                while (r.BaseStream.Length - r.BaseStream.Position >= 8)
                {
                    string id = new string(r.ReadChars(4));
                    uint size = r.ReadUInt32();
                    long next = r.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        r.ReadInt16();
                        channels = r.ReadInt16();
                        rate = r.ReadInt32();
                        r.ReadInt32();
                        r.ReadInt16();
                        bits = r.ReadInt16();
                    }
                    else if (id == "data")
                    {
                        int frame = Math.Max(1, channels * bits / 8);
                        var clip = new AudioClip();
                        clip.Set(Path.GetFileNameWithoutExtension(path), (int)(size / frame), rate);
                        return clip;
                    }
                    r.BaseStream.Position = next;
                }
                return null;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        bool m_Playing;
        float m_StartTime;
        float m_OneShotEnd = float.NegativeInfinity;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        /// <summary>True from Play until Stop or the clip's end (never ends while looping), or during a one-shot.</summary>
        public bool isPlaying
        {
            get
            {
                float now = Time.unscaledTime;
                if (now < m_OneShotEnd)
                    return true;
                if (!m_Playing || !m_Clip)
                    return false;
                return m_Loop || now - m_StartTime < m_Clip.length;
            }
        }

        public void Play()
        {
            if (!m_Clip)
            {
                Debug.LogWarning("AudioSource.Play: no AudioClip to play on " + name + ".");
                return;
            }
            m_Playing = true;
            m_StartTime = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotEnd = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!clip)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            m_OneShotEnd = Math.Max(m_OneShotEnd, Time.unscaledTime + clip.length);
        }

        void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip)
                Play();
        }

        void OnDisable()
        {
            Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        /// <summary>The master volume, 0..1.</summary>
        public static float volume
        {
            get { return s_Volume; }
            set { s_Volume = value; }
        }
    }
}

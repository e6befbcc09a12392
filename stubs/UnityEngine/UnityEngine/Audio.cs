// Stand-in for UnityEngine audio: sources hold their settings and know when their clip would end; nothing is heard.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_Started;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float spread { get; set; }
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool ignoreListenerPause { get; set; }

        // Playing from Play until Stop, or until the clip's length has passed when not looping.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || clip == null)
                    return false;
                return loop || Time.unscaledTime - m_Started < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_Started = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

// Stand-in for the Unity engine's API (UnityEngine.AudioClip, AudioSource, AudioListener): playback state kept in game time; no sound is produced.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Blank placeholder art for Resources.Load: one second long.
        internal AudioClip()
        {
            length = 1f;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_StartTime;
        private float m_Offset;
        private float m_OneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool playOnAwake { get; set; } = true;

        // The clip plays while its length runs in game time, forever when looping; one-shots count too.
        public bool isPlaying
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                return Time.time < m_OneShotEnd || (m_Playing && clip != null && (loop || Elapsed() < clip.length));
            }
        }

        public float time
        {
            get
            {
                if (!m_Playing || clip == null)
                {
                    return m_Offset;
                }
                float t = Elapsed();
                return loop && clip.length > 0f ? t % clip.length : (t < clip.length ? t : 0f);
            }
            set
            {
                m_Offset = value;
                m_StartTime = Time.time;
            }
        }

        // Starts from the beginning, or from where Pause left it.
        public void Play()
        {
            if (m_Playing)
            {
                m_Offset = 0f;
            }
            m_StartTime = Time.time;
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Offset = 0f;
            m_OneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (m_Playing)
            {
                m_Offset = time;
                m_Playing = false;
            }
            m_OneShotEnd = float.NegativeInfinity;
        }

        /// <summary>
        /// volumeScale is ignored here, while Unity scales the one-shot's volume by it; a null clip
        /// throws here, where Unity logs an error instead.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            float end = Time.time + clip.length / pitch;
            if (end > m_OneShotEnd)
            {
                m_OneShotEnd = end;
            }
        }

        private float Elapsed()
        {
            return m_Offset + (Time.time - m_StartTime) * pitch;
        }
    }

    public class AudioListener : Behaviour
    {
        static AudioListener()
        {
            HostLoop.Resetting += () =>
            {
                volume = 1f;
            };
        }

        public static float volume { get; set; } = 1f;
    }
}

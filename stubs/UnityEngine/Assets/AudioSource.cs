// Stand-in for UnityEngine.AudioSource (Unity 4): plays nothing, but keeps the play position in
// simulated time (Time.time, scaled by pitch), so isPlaying is true for the clip's length after
// Play (forever when looping). A clone made by Instantiate starts playing when playOnAwake is set
// and it has a clip, as a freshly loaded source does.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Pitch = 1f;
        private bool m_Playing;
        private bool m_Paused;
        private float m_Position;
        private float m_LastTime;
        private float m_OneShotEnd = float.NegativeInfinity;

        public AudioSource()
        {
            volume = 1f;
            playOnAwake = true;
            minDistance = 1f;
            maxDistance = 500f;
            priority = 128;
        }

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume { get; set; }

        public float pitch
        {
            get { return m_Pitch; }
            set
            {
                Sync();
                m_Pitch = value;
            }
        }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; }

        public float minDistance { get; set; }

        public float maxDistance { get; set; }

        public int priority { get; set; }

        /// <summary>True while the clip is playing (not paused), or a one-shot is still sounding.</summary>
        public bool isPlaying
        {
            get
            {
                Sync();
                return (m_Playing && !m_Paused) || Time.time < m_OneShotEnd;
            }
        }

        public void Play()
        {
            Play(0UL);
        }

        /// <summary>Starts the clip from the beginning (or resumes it when paused); delay is in
        /// samples at 44.1 kHz.</summary>
        public void Play(ulong delay)
        {
            if (m_Clip == null)
            {
                return;
            }
            if (m_Paused && m_Playing)
            {
                m_Paused = false;
                m_LastTime = Time.time;
                return;
            }
            m_Playing = true;
            m_Paused = false;
            m_Position = -(float)delay / 44100f;
            m_LastTime = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Position = 0f;
            m_OneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            Sync();
            if (m_Playing)
            {
                m_Paused = true;
            }
        }

        private void Sync()
        {
            float now = Time.time;
            if (m_Playing && !m_Paused)
            {
                m_Position += (now - m_LastTime) * m_Pitch;
                float length = m_Clip != null ? m_Clip.length : 0f;
                if (loop && length > 0f)
                {
                    if (m_Position >= length)
                    {
                        m_Position %= length;
                    }
                }
                else if (m_Position >= length || (m_Pitch < 0f && m_Position <= 0f))
                {
                    m_Playing = false;
                    m_Position = 0f;
                }
            }
            m_LastTime = now;
        }

        protected internal override void OnCloned()
        {
            base.OnCloned();
            if (!m_Playing && playOnAwake && m_Clip != null && enabled && gameObject.activeInHierarchy)
            {
                Play();
            }
        }
    }
}

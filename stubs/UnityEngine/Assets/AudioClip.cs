// Stand-in for UnityEngine.AudioClip (Unity 4): a named clip with a length in seconds; no samples
// are kept. The host makes one with AudioClip.Create(name, seconds).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float m_Length;
        private int m_Frequency = 44100;
        private int m_Channels = 1;

        public AudioClip()
        {
        }

        /// <summary>Host helper: a clip of that name lasting that many seconds.</summary>
        public static AudioClip Create(string name, float seconds)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Length = seconds < 0f ? 0f : seconds;
            return clip;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            AudioClip clip = Create(name, frequency > 0 ? (float)lengthSamples / frequency : 0f);
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            return clip;
        }

        public float length
        {
            get { return m_Length; }
        }
    }
}

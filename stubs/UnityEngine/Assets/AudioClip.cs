// Stand-in for UnityEngine.AudioClip (Unity 4): a named clip with a length in seconds; no samples
// are kept. The host makes one with AudioClip.Create(name, seconds).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float m_Length;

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
            return Create(name, frequency > 0 ? (float)lengthSamples / frequency : 0f);
        }

        public float length
        {
            get { return m_Length; }
        }
    }
}

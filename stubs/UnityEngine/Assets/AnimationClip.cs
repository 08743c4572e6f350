// Stand-in for UnityEngine.AnimationClip (Unity 4): a named clip with a length; no curves.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        private float m_Length;

        public AnimationClip()
        {
        }

        /// <summary>Host helper: a clip with a name and a length in seconds.</summary>
        public AnimationClip(string name, float length)
            : this()
        {
            this.name = name;
            m_Length = length;
        }

        public float length
        {
            get { return m_Length; }
        }

        public WrapMode wrapMode { get; set; }
    }
}

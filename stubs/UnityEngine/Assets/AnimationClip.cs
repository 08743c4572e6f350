// Stand-in for UnityEngine.AnimationClip (Unity 4): a named clip with a length and its animation
// events; no curves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        private float m_Length;
        internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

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

        public void AddEvent(AnimationEvent evt)
        {
            m_Events.Add(evt);
        }
    }
}

// Stand-in for UnityEngine.AnimationState (Unity 4): one named clip slot of an Animation with its
// playback time, speed, weight, layer and wrap mode. Time advances once a frame while enabled (see
// Animation); there are no curves, so nothing is sampled.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        internal Animation owner;
        private AnimationClip m_Clip;
        private bool m_Enabled;
        private List<Transform> m_Mixing = new List<Transform>();

        // Weight fading set up by CrossFade/Blend; advanced by Animation.Advance.
        internal bool fading;
        internal float targetWeight;
        internal float fadeRate;
        internal bool stopWhenFaded;

        // PlayQueued/CrossFadeQueued: a clone waiting for its layer to become free.
        internal bool queuedClone;
        internal bool waiting;
        internal PlayMode queuedPlayMode;
        internal float queuedFade;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner;
            m_Clip = clip;
            this.name = name;
            speed = 1f;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public string name { get; set; }

        public AnimationClip clip
        {
            get { return m_Clip; }
            internal set { m_Clip = value; }
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                bool was = m_Enabled;
                m_Enabled = value;
                if (value && !was && owner != null)
                {
                    owner.Track();
                }
            }
        }

        public float time { get; set; }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float speed { get; set; }

        public float length
        {
            get { return m_Clip != null ? m_Clip.length : 0f; }
        }

        public float weight { get; set; }

        public int layer { get; set; }

        public WrapMode wrapMode { get; set; }

        /// <summary>The transforms this state is limited to (recorded only).</summary>
        internal List<Transform> mixingTransforms
        {
            get { return m_Mixing; }
        }

        public void AddMixingTransform(Transform mix)
        {
            AddMixingTransform(mix, true);
        }

        public void AddMixingTransform(Transform mix, bool recursive)
        {
            if (mix != null && !m_Mixing.Contains(mix))
            {
                m_Mixing.Add(mix);
            }
        }

        /// <summary>The wrap mode in effect: the state's own, else the Animation's, else Once.</summary>
        internal WrapMode EffectiveWrapMode
        {
            get
            {
                WrapMode mode = wrapMode;
                if (mode == WrapMode.Default && owner != null)
                {
                    mode = owner.wrapMode;
                }
                return mode == WrapMode.Default ? WrapMode.Once : mode;
            }
        }

        internal void StopAndRewind()
        {
            m_Enabled = false;
            fading = false;
            weight = 0f;
            time = 0f;
        }

        internal AnimationState Copy(Animation newOwner)
        {
            AnimationState c = (AnimationState)MemberwiseClone();
            c.owner = newOwner;
            c.m_Mixing = new List<Transform>(m_Mixing);
            return c;
        }
    }
}

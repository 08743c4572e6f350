// Stand-in for UnityEngine.Animation (Unity 4): holds the named AnimationStates the host's prefabs
// list (AddClip / AddState) and plays them in simulated time: Play, CrossFade, Stop,
// queued playback and layers. Playing states advance by Time.deltaTime at the end of every frame
// (while the component is enabled on an active object) and send their clip's events as they pass
// them; a Once state stops and rewinds at its end.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity evaluates animations between Update and LateUpdate, but this stub moves every tracked
    /// Animation from one static set at Engine.FrameEnded, after the frame's scripts have run;
    /// there are no curves, so a state only changes its time and weight and fires its clip's
    /// events.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> m_States = new List<AnimationState>();
        private HashSet<int> m_SyncedLayers = new HashSet<int>();

        public Animation()
        {
            playAutomatically = true;
        }

        public AnimationClip clip { get; set; }

        public bool playAutomatically { get; set; }

        public WrapMode wrapMode { get; set; }

        /// <summary>The state with that name, or null when there is none (as Unity).</summary>
        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        // ---- clips and states ----

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null || newName == null)
            {
                Debug.LogError("AddClip: the clip and the name must not be null");
                return;
            }
            AnimationState existing = Find(newName);
            if (existing != null)
            {
                existing.clip = clip;
                return;
            }
            m_States.Add(new AnimationState(this, clip, newName));
        }

        /// <summary>Host helper: adds a state (with its own clip) of that name and length.</summary>
        public AnimationState AddState(string name, float length)
        {
            AddClip(new AnimationClip(name, length), name);
            AnimationState state = Find(name);
            if (clip == null)
            {
                clip = state.clip;
            }
            return state;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(m_States).GetEnumerator();
        }

        // ---- playing ----

        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            if (clip == null)
            {
                return false;
            }
            return Play(clip.name, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        /// <summary>Plays the state at full weight and stops the others of its layer (or all). A state
        /// that is already playing goes on from where it is.</summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = FindForPlay(animation);
            if (s == null)
            {
                return false;
            }
            StartState(s, mode, 0f);
            return true;
        }

        public void CrossFade(string animation)
        {
            CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
        }

        /// <summary>Fades the state in over fadeLength seconds and the others of its layer (or all)
        /// out; they stop once faded out.</summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            AnimationState s = FindForPlay(animation);
            if (s != null)
            {
                StartState(s, mode, fadeLength);
            }
        }

        public void Stop(string name)
        {
            AnimationState s = Find(name);
            if (s != null)
            {
                StopState(s);
            }
        }

        /// <summary>Keeps the playing states of the layer in step: from now on they share the
        /// normalized time of the heaviest one.</summary>
        public void SyncLayer(int layer)
        {
            m_SyncedLayers.Add(layer);
            AlignLayer(layer);
        }

        // ---- internals ----

        private AnimationState Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            foreach (AnimationState s in m_States)
            {
                if (!s.queuedClone && s.name == name)
                {
                    return s;
                }
            }
            return null;
        }

        private AnimationState FindForPlay(string name)
        {
            AnimationState s = Find(name);
            if (s == null)
            {
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
            }
            return s;
        }

        private void StartState(AnimationState s, PlayMode mode, float fadeLength)
        {
            foreach (AnimationState other in m_States.ToArray())
            {
                if (other == s || other.waiting || !other.enabled)
                {
                    continue;
                }
                if (mode == PlayMode.StopAll || other.layer == s.layer)
                {
                    if (fadeLength > 0f)
                    {
                        FadeTo(other, 0f, fadeLength, true);
                    }
                    else
                    {
                        StopState(other);
                    }
                }
            }
            if (!s.enabled)
            {
                s.time = 0f;
                if (fadeLength > 0f)
                {
                    s.weight = 0f;
                }
                s.enabled = true;
            }
            if (fadeLength > 0f)
            {
                FadeTo(s, 1f, fadeLength, false);
            }
            else
            {
                s.fading = false;
                s.weight = 1f;
            }
            Track();
        }

        private static void FadeTo(AnimationState s, float target, float fadeLength, bool stopWhenFaded)
        {
            if (fadeLength <= 0f)
            {
                s.fading = false;
                s.weight = target;
                if (stopWhenFaded && target <= 0f)
                {
                    s.StopAndRewind();
                }
                return;
            }
            s.fading = true;
            s.targetWeight = target;
            s.fadeRate = Math.Max(Math.Abs(target - s.weight), 0.0001f) / fadeLength;
            s.stopWhenFaded = stopWhenFaded;
        }

        private void StopState(AnimationState s)
        {
            s.StopAndRewind();
            s.waiting = false;
            if (s.queuedClone)
            {
                m_States.Remove(s);
            }
        }

        private bool LayerBusy(AnimationState except)
        {
            foreach (AnimationState s in m_States)
            {
                if (s != except && s.enabled && !s.waiting && s.layer == except.layer)
                {
                    return true;
                }
            }
            return false;
        }

        private void AlignLayer(int layer)
        {
            AnimationState lead = null;
            foreach (AnimationState s in m_States)
            {
                if (s.enabled && s.layer == layer && (lead == null || s.weight > lead.weight))
                {
                    lead = s;
                }
            }
            if (lead == null)
            {
                return;
            }
            float t = lead.normalizedTime;
            foreach (AnimationState s in m_States)
            {
                if (s != lead && s.enabled && s.layer == layer)
                {
                    s.normalizedTime = t;
                }
            }
        }

        private bool HasWork
        {
            get
            {
                foreach (AnimationState s in m_States)
                {
                    if (s.enabled || s.fading || s.waiting)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>Advances every playing state by dt seconds of simulated time.</summary>
        internal void Advance(float dt)
        {
            foreach (AnimationState s in m_States.ToArray())
            {
                if (s.waiting)
                {
                    continue;
                }
                if (s.fading)
                {
                    float step = s.fadeRate * dt;
                    if (Math.Abs(s.targetWeight - s.weight) <= step)
                    {
                        s.weight = s.targetWeight;
                        s.fading = false;
                        if (s.stopWhenFaded && s.targetWeight <= 0f)
                        {
                            StopState(s);
                            continue;
                        }
                    }
                    else
                    {
                        s.weight += s.targetWeight > s.weight ? step : -step;
                    }
                }
                if (!s.enabled)
                {
                    continue;
                }
                float from = s.time;
                s.time += dt * s.speed;
                SendEvents(s, from);
                if (s.EffectiveWrapMode == WrapMode.Once)
                {
                    if ((s.speed >= 0f && s.time >= s.length) || (s.speed < 0f && s.time <= 0f))
                    {
                        StopState(s);
                    }
                }
            }
            foreach (AnimationState s in m_States.ToArray())
            {
                if (s.waiting && !LayerBusy(s))
                {
                    s.waiting = false;
                    StartState(s, s.queuedPlayMode, s.queuedFade);
                }
            }
            foreach (int layer in m_SyncedLayers)
            {
                AlignLayer(layer);
            }
        }

        /// <summary>Sends each event of the state's clip whose time playback passed since from, as a
        /// message to this object; a looping state passes them again every lap.</summary>
        private void SendEvents(AnimationState s, float from)
        {
            float length = s.length;
            if (length <= 0f)
            {
                return;
            }
            bool loop = s.EffectiveWrapMode == WrapMode.Loop;
            float lap = loop ? Mathf.Floor(from / length) * length : 0f;
            foreach (AnimationEvent e in s.clip.m_Events)
            {
                for (float at = e.time + lap; at <= s.time; at += length)
                {
                    if (at > from)
                    {
                        // Unity chooses what to pass to the receiving function by its parameter
                        // type (float, int, string, object or the AnimationEvent itself), but this
                        // stub always passes intParameter.
                        gameObject.SendMessage(e.functionName, e.intParameter);
                    }
                    if (!loop)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>Instantiate copies fields only: give the clone its own states, with mixing
        /// transforms re-pointed into the clone's hierarchy.</summary>
        protected internal override void OnCloned()
        {
            base.OnCloned();
            List<AnimationState> old = m_States;
            m_States = new List<AnimationState>(old.Count);
            m_SyncedLayers = new HashSet<int>(m_SyncedLayers);
            foreach (AnimationState s in old)
            {
                AnimationState c = s.Copy(this);
                Transform oldRoot = s.owner != null && s.owner != this ? s.owner.transform : null;
                for (int i = 0; i < c.mixingTransforms.Count; i++)
                {
                    c.mixingTransforms[i] = Remap(oldRoot, c.mixingTransforms[i]);
                }
                m_States.Add(c);
            }
            if (HasWork)
            {
                Track();
            }
            else if (playAutomatically && clip != null && enabled && gameObject.activeInHierarchy)
            {
                Play();
            }
        }

        private Transform Remap(Transform oldRoot, Transform t)
        {
            if (oldRoot == null || t == null)
            {
                return t;
            }
            string path = null;
            for (Transform p = t; p != null; p = p.parent)
            {
                if (p == oldRoot)
                {
                    if (path == null)
                    {
                        return transform;
                    }
                    Transform found = transform.Find(path);
                    return found != null ? found : t;
                }
                path = path == null ? p.name : p.name + "/" + path;
            }
            return t;
        }

        // ---- the frame clock ----

        private static readonly HashSet<Animation> s_Playing = new HashSet<Animation>(ReferenceEqualityComparer.Instance);
        private static bool s_Subscribed;

        internal void Track()
        {
            if (!s_Subscribed)
            {
                s_Subscribed = true;
                Engine.FrameEnded += Tick;
                Engine.Resetting += () => s_Playing.Clear();
            }
            s_Playing.Add(this);
        }

        private static void Tick()
        {
            if (s_Playing.Count == 0)
            {
                return;
            }
            float dt = Time.deltaTime;
            Animation[] list = new Animation[s_Playing.Count];
            s_Playing.CopyTo(list);
            foreach (Animation a in list)
            {
                if (a == null)
                {
                    s_Playing.Remove(a);
                    continue;
                }
                if (!a.enabled || !a.gameObject.activeInHierarchy)
                {
                    continue;
                }
                a.Advance(dt);
                if (!a.HasWork)
                {
                    s_Playing.Remove(a);
                }
            }
        }
    }
}

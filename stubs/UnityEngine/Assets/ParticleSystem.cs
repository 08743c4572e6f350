// Stand-in for UnityEngine.ParticleSystem (Unity 4's Shuriken): nothing is drawn, but Play/Stop/
// Pause and the particle count follow simulated time: while playing it emits emissionRate
// particles a second (for `duration` seconds unless looping), each living startLifetime seconds.
// A clone made by Instantiate starts playing when playOnAwake is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float m_Sim;          // simulated seconds this system has run (stands still when paused)
        private float m_LastTime;
        private bool m_Playing;
        private bool m_Paused;
        private float m_EmitStart;
        private float m_StoppedAt = float.PositiveInfinity;
        private float m_ClearedBefore = float.NegativeInfinity;
        // Particles from earlier play runs and Emit calls: (sim time they die, how many) for
        // bursts; continuous runs are kept as spans.
        private List<KeyValuePair<float, int>> m_Bursts = new List<KeyValuePair<float, int>>();
        private List<float[]> m_Spans = new List<float[]>(); // {from, to, rate, lifetime}

        public ParticleSystem()
        {
            duration = 5f;
            loop = true;
            playOnAwake = true;
            startLifetime = 5f;
            startColor = new Color(1f, 1f, 1f, 1f);
            emissionRate = 10f;
            enableEmission = true;
            m_LastTime = Time.time;
        }

        public float duration { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; }

        public float startLifetime { get; set; }

        public Color startColor { get; set; }

        public float startDelay { get; set; }

        public float emissionRate { get; set; }

        public bool enableEmission { get; set; }

        public float playbackSpeed { get; set; } = 1f;

        private void Sync()
        {
            float now = Time.time;
            if (!m_Paused)
            {
                m_Sim += (now - m_LastTime) * playbackSpeed;
            }
            m_LastTime = now;
        }

        private float EmitEnd
        {
            get
            {
                float end = loop ? float.PositiveInfinity : m_EmitStart + duration;
                return Math.Min(end, m_StoppedAt);
            }
        }

        private bool Finished
        {
            get { return m_Sim >= EmitEnd && LiveCount() == 0; }
        }

        public bool isPlaying
        {
            get
            {
                Sync();
                return m_Playing && !m_Paused && m_StoppedAt == float.PositiveInfinity && !Finished;
            }
        }

        /// <summary>
        /// The count has no upper limit here; Unity stops adding particles once maxParticles (1000
        /// by default) are alive.
        /// </summary>
        private int LiveCount()
        {
            double n = 0;
            foreach (KeyValuePair<float, int> b in m_Bursts)
            {
                if (b.Key > m_Sim)
                {
                    n += b.Value;
                }
            }
            foreach (float[] s in m_Spans)
            {
                n += Alive(s[0], s[1], s[2], s[3]);
            }
            // The current run is counted with the present emissionRate, startLifetime and
            // enableEmission over its whole span, so changing them mid-run rewrites particles
            // already emitted, and turning emission off drops them from the count at once; in
            // Unity such changes affect only particles emitted afterwards.
            if (m_Playing && enableEmission)
            {
                n += Alive(Math.Max(m_EmitStart, m_ClearedBefore), EmitEnd, emissionRate, startLifetime);
            }
            return (int)n;
        }

        private double Alive(float from, float to, float rate, float life)
        {
            double a = Math.Max(from, m_Sim - life);
            double b = Math.Min(to, m_Sim);
            return b > a ? (b - a) * rate : 0;
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            Sync();
            if (m_Paused)
            {
                m_Paused = false;
            }
            else if (!isPlaying)
            {
                EndRun();
                m_Playing = true;
                m_EmitStart = m_Sim + startDelay;
                m_StoppedAt = float.PositiveInfinity;
            }
            if (withChildren)
            {
                ForChildren(p => p.Play(false));
            }
        }

        /// <summary>Stops emitting; particles already out live on.</summary>
        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            Sync();
            m_Paused = false;
            if (m_Playing && m_StoppedAt == float.PositiveInfinity)
            {
                m_StoppedAt = Math.Max(m_Sim, m_EmitStart);
            }
            if (withChildren)
            {
                ForChildren(p => p.Stop(false));
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            Sync();
            if (m_Playing)
            {
                m_Paused = true;
            }
            if (withChildren)
            {
                ForChildren(p => p.Pause(false));
            }
        }

        public void Emit(int count)
        {
            Sync();
            if (count > 0)
            {
                m_Bursts.Add(new KeyValuePair<float, int>(m_Sim + startLifetime, count));
            }
        }

        private void EndRun()
        {
            if (m_Playing && enableEmission)
            {
                m_Spans.Add(new float[] { Math.Max(m_EmitStart, m_ClearedBefore), EmitEnd, emissionRate, startLifetime });
            }
            m_Playing = false;
            m_Bursts.RemoveAll(b => b.Key <= m_Sim);
            m_Spans.RemoveAll(s => Math.Min(s[1], m_Sim) + s[3] <= m_Sim);
        }

        private void ForChildren(Action<ParticleSystem> action)
        {
            foreach (Component c in GetComponentsInChildren(typeof(ParticleSystem)))
            {
                ParticleSystem p = c as ParticleSystem;
                if (p != null && p != this)
                {
                    action(p);
                }
            }
        }

        protected internal override void OnCloned()
        {
            base.OnCloned();
            m_Bursts = new List<KeyValuePair<float, int>>(m_Bursts);
            m_Spans = new List<float[]>(m_Spans);
            m_LastTime = Time.time;
            if (!m_Playing && playOnAwake && gameObject.activeInHierarchy)
            {
                Play(false);
            }
        }
    }
}

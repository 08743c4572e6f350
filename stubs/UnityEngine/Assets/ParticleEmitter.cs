// Stand-in for UnityEngine.ParticleEmitter (Unity 4's legacy particles): nothing is drawn, but the
// emitter counts its live particles in simulated time. Emit() adds the average of min/maxEmission,
// `emit` emits that many per second, and each particle lives the average of min/maxEnergy seconds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        // Batches of particles: (time they die, how many).
        private Queue<KeyValuePair<float, int>> m_Batches = new Queue<KeyValuePair<float, int>>();
        private bool m_Emit;
        private float m_LastTime;
        private float m_Carry;

        public ParticleEmitter()
        {
            enabled = true;
            m_Emit = true;
            minEnergy = 3f;
            maxEnergy = 3f;
            minEmission = 50f;
            maxEmission = 50f;
            m_LastTime = Time.time;
        }

        public bool enabled { get; set; }

        /// <summary>Emits continuously while true (and enabled).</summary>
        public bool emit
        {
            get { return m_Emit; }
            set
            {
                Sync();
                m_Emit = value;
            }
        }

        public float minEnergy { get; set; }

        public float maxEnergy { get; set; }

        public float minEmission { get; set; }

        public float maxEmission { get; set; }

        public int particleCount
        {
            get
            {
                Sync();
                int n = 0;
                foreach (KeyValuePair<float, int> b in m_Batches)
                {
                    n += b.Value;
                }
                return n;
            }
        }

        public void Emit()
        {
            Emit((int)Math.Round((minEmission + maxEmission) * 0.5f));
        }

        public void Emit(int count)
        {
            Sync();
            AddBatch(Time.time, count);
        }

        private void AddBatch(float bornAt, int count)
        {
            if (count > 0)
            {
                m_Batches.Enqueue(new KeyValuePair<float, int>(bornAt + (minEnergy + maxEnergy) * 0.5f, count));
            }
        }

        private void Sync()
        {
            float now = Time.time;
            if (m_Emit && enabled && now > m_LastTime)
            {
                m_Carry += (now - m_LastTime) * (minEmission + maxEmission) * 0.5f;
                int n = (int)m_Carry;
                m_Carry -= n;
                AddBatch(now, n);
            }
            m_LastTime = now;
            while (m_Batches.Count > 0 && m_Batches.Peek().Key <= now)
            {
                m_Batches.Dequeue();
            }
        }

        protected internal override void OnCloned()
        {
            base.OnCloned();
            m_Batches = new Queue<KeyValuePair<float, int>>(m_Batches);
            m_LastTime = Time.time;
        }
    }
}

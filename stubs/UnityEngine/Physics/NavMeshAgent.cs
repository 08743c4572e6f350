// Stand-in for UnityEngine.NavMeshAgent (Unity 4): there is no navigation mesh here, so an agent walks
// its transform in a straight line toward its destination at `speed` on each physics step
// (Physics.Simulate), stopping `stoppingDistance` short of it, and turns to face where it walks
// (when updateRotation) at `angularSpeed` degrees a second. While updatePosition is false, or after
// Stop(), it stands still.
using System;

namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        private float _speed = 3.5f;
        private float _angularSpeed = 120f;
        private float _stoppingDistance;
        private float _height = 2f;
        private bool _updatePosition = true;
        private bool _updateRotation = true;
        private bool _stopped;
        private bool _hasPath;
        private Vector3 _destination = Vector3.zero;
        private Vector3 _velocity = Vector3.zero;

        public NavMeshAgent()
        {
            Physics.MarkCollidersDirty();
        }

        protected internal override void OnCloned()
        {
            base.OnCloned();
            Physics.MarkCollidersDirty();
        }

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public float height
        {
            get { return _height; }
            set { _height = value; }
        }

        public bool updatePosition
        {
            get { return _updatePosition; }
            set { _updatePosition = value; }
        }

        /// <summary>
        /// Speed and direction of the last step (zero when standing).
        /// </summary>
        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        /// <summary>
        /// Straight-line distance to the destination; 0 when there is no path.
        /// </summary>
        public float remainingDistance
        {
            get
            {
                if (!_hasPath)
                {
                    return 0f;
                }
                return (_destination - transform.position).magnitude;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            return true;
        }

        public void Resume()
        {
            _stopped = false;
        }

        /// <summary>
        /// One physics step: walks toward the destination.
        /// </summary>
        internal void Step(float dt)
        {
            if (!_hasPath || _stopped || !_updatePosition || dt <= 0f)
            {
                _velocity = Vector3.zero;
                return;
            }
            Transform t = transform;
            Vector3 position = t.position;
            Vector3 to = _destination - position;
            float distance = to.magnitude;
            float travel = Math.Min(_speed * dt, Math.Max(0f, distance - _stoppingDistance));
            if (travel <= 0f || distance < 1e-6f)
            {
                _velocity = Vector3.zero;
                return;
            }
            Vector3 dir = to / distance;
            t.position = position + dir * travel;
            _velocity = dir * (travel / dt);
            if (_updateRotation)
            {
                Vector3 flat = new Vector3(dir.x, 0f, dir.z);
                if (flat.sqrMagnitude > 1e-8f)
                {
                    Quaternion want = Quaternion.LookRotation(flat);
                    t.rotation = Quaternion.RotateTowards(t.rotation, want, _angularSpeed * dt);
                }
            }
        }
    }
}

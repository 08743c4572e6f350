// Stand-in for UnityEngine.Rigidbody (Unity 4): a body the physics stand-in moves each fixed step
// (Physics.Simulate): gravity when useGravity, queued forces, linear drag, velocity integrated into
// the transform, then pushed out of the solid colliders it sinks into. Kinematic bodies are left to
// scripts and ignore forces. Rotation follows angularVelocity (radians per second); torque treats
// the body as having an inertia equal to its mass on every axis.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private Vector3 _velocity = Vector3.zero;
        private Vector3 _angularVelocity = Vector3.zero;
        private float _mass = 1f;
        private float _drag;
        private float _angularDrag = 0.05f;
        private bool _useGravity = true;
        private bool _isKinematic;
        private bool _detectCollisions = true;
        private RigidbodyConstraints _constraints = RigidbodyConstraints.None;
        private float _sleepVelocity = 0.14f;
        private float _sleepAngularVelocity = 0.14f;
        private float _maxAngularVelocity = 7f;
        private bool _sleeping;

        // Accelerations queued by Force/Acceleration mode, applied over the next step.
        internal Vector3 pendingAcceleration = Vector3.zero;
        internal Vector3 pendingAngularAcceleration = Vector3.zero;

        public Rigidbody()
        {
            Physics.MarkCollidersDirty();
        }

        protected internal override void OnCloned()
        {
            base.OnCloned();
            Physics.MarkCollidersDirty();
        }

        public Vector3 velocity
        {
            get { return _velocity; }
            set
            {
                _velocity = value;
                _sleeping = false;
            }
        }

        public Vector3 angularVelocity
        {
            get { return _angularVelocity; }
            set
            {
                _angularVelocity = value;
                _sleeping = false;
            }
        }

        public float mass
        {
            get { return _mass; }
            set { _mass = value > 1e-7f ? value : 1e-7f; }
        }

        public float drag
        {
            get { return _drag; }
            set { _drag = value; }
        }

        public float angularDrag
        {
            get { return _angularDrag; }
            set { _angularDrag = value; }
        }

        public bool useGravity
        {
            get { return _useGravity; }
            set { _useGravity = value; }
        }

        public bool isKinematic
        {
            get { return _isKinematic; }
            set { _isKinematic = value; }
        }

        public bool detectCollisions
        {
            get { return _detectCollisions; }
            set { _detectCollisions = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return _constraints; }
            set { _constraints = value; }
        }

        public bool freezeRotation
        {
            get { return (_constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                if (value)
                {
                    _constraints |= RigidbodyConstraints.FreezeRotation;
                }
                else
                {
                    _constraints &= ~RigidbodyConstraints.FreezeRotation;
                }
            }
        }

        public float sleepVelocity
        {
            get { return _sleepVelocity; }
            set { _sleepVelocity = value; }
        }

        public float sleepAngularVelocity
        {
            get { return _sleepAngularVelocity; }
            set { _sleepAngularVelocity = value; }
        }

        public float maxAngularVelocity
        {
            get { return _maxAngularVelocity; }
            set { _maxAngularVelocity = value; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>
        /// The world centre of the body's colliders' boxes, or its position when it has none.
        /// </summary>
        public Vector3 worldCenterOfMass
        {
            get
            {
                Vector3 min;
                Vector3 max;
                if (Physics.GetBodyBox(this, out min, out max))
                {
                    return (min + max) * 0.5f;
                }
                return transform.position;
            }
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (_isKinematic)
            {
                return;
            }
            _sleeping = false;
            switch (mode)
            {
                case ForceMode.Force:
                    pendingAcceleration += force / _mass;
                    break;
                case ForceMode.Acceleration:
                    pendingAcceleration += force;
                    break;
                case ForceMode.Impulse:
                    _velocity += force / _mass;
                    break;
                default:
                    _velocity += force;
                    break;
            }
        }

        public void AddForce(float x, float y, float z)
        {
            AddForce(new Vector3(x, y, z), ForceMode.Force);
        }

        public void AddForce(float x, float y, float z, ForceMode mode)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        /// <summary>
        /// A force given in the body's own axes.
        /// </summary>
        public void AddRelativeForce(Vector3 force)
        {
            AddForce(transform.TransformDirection(force), ForceMode.Force);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode)
        {
            AddForce(transform.TransformDirection(force), mode);
        }

        public void AddRelativeForce(float x, float y, float z)
        {
            AddRelativeForce(new Vector3(x, y, z), ForceMode.Force);
        }

        public void AddRelativeForce(float x, float y, float z, ForceMode mode)
        {
            AddRelativeForce(new Vector3(x, y, z), mode);
        }

        public void AddTorque(Vector3 torque)
        {
            AddTorque(torque, ForceMode.Force);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (_isKinematic)
            {
                return;
            }
            _sleeping = false;
            switch (mode)
            {
                case ForceMode.Force:
                    pendingAngularAcceleration += torque / _mass;
                    break;
                case ForceMode.Acceleration:
                    pendingAngularAcceleration += torque;
                    break;
                case ForceMode.Impulse:
                    _angularVelocity += torque / _mass;
                    break;
                default:
                    _angularVelocity += torque;
                    break;
            }
        }

        public void AddTorque(float x, float y, float z)
        {
            AddTorque(new Vector3(x, y, z), ForceMode.Force);
        }

        public void AddTorque(float x, float y, float z, ForceMode mode)
        {
            AddTorque(new Vector3(x, y, z), mode);
        }

        public void AddRelativeTorque(Vector3 torque)
        {
            AddTorque(transform.TransformDirection(torque), ForceMode.Force);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            AddTorque(transform.TransformDirection(torque), mode);
        }

        /// <summary>
        /// A force at a world point: here only its linear part is applied.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
        }

        /// <summary>
        /// Pushes the body away from the explosion point (moved down by upwardsModifier), fading
        /// linearly from full force at the point to none at explosionRadius (0 = no fading). The
        /// distance is taken to the nearest point of the body's collider boxes.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 center = worldCenterOfMass;
            Vector3 nearest = center;
            Vector3 min;
            Vector3 max;
            if (Physics.GetBodyBox(this, out min, out max))
            {
                nearest = new Vector3(
                    Mathf.Clamp(explosionPosition.x, min.x, max.x),
                    Mathf.Clamp(explosionPosition.y, min.y, max.y),
                    Mathf.Clamp(explosionPosition.z, min.z, max.z));
            }
            float distance = (nearest - explosionPosition).magnitude;
            float scale = 1f;
            if (explosionRadius > 0f)
            {
                if (distance > explosionRadius)
                {
                    return;
                }
                scale = 1f - distance / explosionRadius;
            }
            Vector3 from = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
            Vector3 dir = center - from;
            if (dir.sqrMagnitude < 1e-12f)
            {
                dir = Vector3.up;
            }
            AddForce(dir.normalized * (explosionForce * scale), mode);
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void Sleep()
        {
            _sleeping = true;
            _velocity = Vector3.zero;
            _angularVelocity = Vector3.zero;
            pendingAcceleration = Vector3.zero;
            pendingAngularAcceleration = Vector3.zero;
        }

        public void WakeUp()
        {
            _sleeping = false;
        }

        public bool IsSleeping()
        {
            return _sleeping;
        }
    }
}

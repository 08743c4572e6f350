// Stand-in for UnityEngine.Rigidbody (Unity 4): a body the physics stand-in moves each fixed step
// (Physics.Simulate): gravity when useGravity, queued forces, linear drag, velocity integrated into
// the transform, then pushed out of the solid colliders it sinks into. Kinematic bodies are left to
// scripts and ignore forces. Rotation follows angularVelocity (radians per second); torque treats
// the body as having an inertia equal to its mass on every axis.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a body's motion state and queued forces for the physics step. Unlike Unity's
    /// Rigidbody, AddForce and AddTorque have no default ForceMode and AddRelativeForce takes no
    /// mode at all. Sleep, WakeUp, MovePosition, AddForceAtPosition and AddExplosionForce are
    /// absent.
    /// </summary>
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

        /// <summary>
        /// A force given in the body's own axes.
        /// </summary>
        public void AddRelativeForce(Vector3 force)
        {
            AddForce(transform.TransformDirection(force), ForceMode.Force);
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

        public bool IsSleeping()
        {
            return _sleeping;
        }
    }
}

// Stand-in for UnityEngine.RaycastHit (Unity 4): what a physics query struck. A default RaycastHit
// (nothing struck) has a null collider, a zero point and normal and distance 0.
namespace UnityEngine
{
    /// <summary>
    /// Holds what a query struck; its transform is the collider's own, unlike Unity's, which gives
    /// the rigidbody's transform when the collider has one.
    /// </summary>
    public struct RaycastHit
    {
        private Vector3 _point;
        private Vector3 _normal;
        private float _distance;
        private Collider _collider;

        internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            _point = point;
            _normal = normal;
            _distance = distance;
            _collider = collider;
        }

        public Vector3 point
        {
            get { return _point; }
            set { _point = value; }
        }

        public Vector3 normal
        {
            get { return _normal; }
            set { _normal = value; }
        }

        public float distance
        {
            get { return _distance; }
            set { _distance = value; }
        }

        public Collider collider
        {
            get { return _collider; }
        }

        public Transform transform
        {
            get
            {
                if (_collider == null)
                {
                    return null;
                }
                return _collider.transform;
            }
        }

        public Rigidbody rigidbody
        {
            get
            {
                if (_collider == null)
                {
                    return null;
                }
                return _collider.attachedRigidbody;
            }
        }
    }
}

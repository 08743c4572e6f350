// Stand-in for UnityEngine.Collision and UnityEngine.ContactPoint (Unity 4): what OnCollisionEnter /
// OnCollisionExit receive. Seen from the receiver: `collider` is the other object's collider, the
// contact normal points from the other collider toward the receiver, `relativeVelocity` is the
// receiver's body velocity minus the other's at the moment of impact.
namespace UnityEngine
{
    public struct ContactPoint
    {
        private Vector3 _point;
        private Vector3 _normal;
        private Collider _thisCollider;
        private Collider _otherCollider;

        internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
        {
            _point = point;
            _normal = normal;
            _thisCollider = thisCollider;
            _otherCollider = otherCollider;
        }

        public Vector3 point
        {
            get { return _point; }
        }

        public Vector3 normal
        {
            get { return _normal; }
        }
    }

    public class Collision
    {
        private Vector3 _relativeVelocity;
        private Collider _collider;
        private ContactPoint[] _contacts;

        public Collision()
        {
            _contacts = new ContactPoint[0];
        }

        internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint[] contacts)
        {
            _collider = other;
            _relativeVelocity = relativeVelocity;
            _contacts = contacts ?? new ContactPoint[0];
        }

        public ContactPoint[] contacts
        {
            get { return _contacts; }
        }
    }
}

// Stand-in for UnityEngine.Collision and UnityEngine.ContactPoint (Unity 4): what OnCollisionEnter /
// OnCollisionExit receive. Seen from the receiver, the contact normal points from the other collider
// toward the receiver.
namespace UnityEngine
{
    public struct ContactPoint
    {
        private Vector3 _point;
        private Vector3 _normal;

        internal ContactPoint(Vector3 point, Vector3 normal)
        {
            _point = point;
            _normal = normal;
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
        private ContactPoint[] _contacts;

        public Collision()
        {
            _contacts = new ContactPoint[0];
        }

        internal Collision(ContactPoint[] contacts)
        {
            _contacts = contacts ?? new ContactPoint[0];
        }

        public ContactPoint[] contacts
        {
            get { return _contacts; }
        }
    }
}

// Stand-in for UnityEngine.BoxCollider (Unity 4): a box given by centre and size in its transform's space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        private Vector3 _center = Vector3.zero;
        private Vector3 _size = Vector3.one;

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public Vector3 size
        {
            get { return _size; }
            set { _size = value; }
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = _center;
            size = _size;
        }
    }
}

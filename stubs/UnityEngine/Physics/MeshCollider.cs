// Stand-in for UnityEngine.MeshCollider (Unity 4): no mesh shapes are simulated here, so a mesh
// collider is treated as a box in its transform's space: the box set through `center`/`size` when
// the host set one, else the bounds of its sharedMesh (or of the MeshFilter's mesh on the same
// object), else a unit box.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        private Vector3 _center = Vector3.zero;
        private Vector3 _size = Vector3.one;
        private bool _boxSet;
        private Mesh _sharedMesh;

        public Vector3 center
        {
            get
            {
                Vector3 c;
                Vector3 s;
                GetLocalBox(out c, out s);
                return c;
            }
            set
            {
                Vector3 c;
                Vector3 s;
                GetLocalBox(out c, out s);
                _center = value;
                _size = s;
                _boxSet = true;
            }
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            if (!_boxSet)
            {
                Mesh mesh = _sharedMesh;
                if (mesh == null)
                {
                    MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
                    if (filter != null)
                    {
                        mesh = filter.sharedMesh;
                    }
                }
                if (mesh != null)
                {
                    Bounds b = mesh.bounds;
                    if (b.size != Vector3.zero)
                    {
                        center = b.center;
                        size = b.size;
                        return;
                    }
                }
            }
            center = _center;
            size = _size;
        }
    }
}

// Stand-in for UnityEngine.SphereCollider (Unity 4): a sphere given by centre and radius; its world
// box is the cube around the sphere, the radius scaled by the largest axis of the world scale.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        private Vector3 _center = Vector3.zero;
        private float _radius = 0.5f;

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public float radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = _center;
            size = new Vector3(_radius * 2f, _radius * 2f, _radius * 2f);
        }

        internal override void GetShapeKey(out Vector3 a, out Vector3 b)
        {
            a = _center;
            b = new Vector3(_radius, 0f, 0f);
        }

        internal override void ComputeWorldBox(Vector3 position, Quaternion rotation, Vector3 scale, out Vector3 min, out Vector3 max)
        {
            Vector3 c = position + rotation * new Vector3(_center.x * scale.x, _center.y * scale.y, _center.z * scale.z);
            float r = _radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            min = new Vector3(c.x - r, c.y - r, c.z - r);
            max = new Vector3(c.x + r, c.y + r, c.z + r);
        }
    }
}

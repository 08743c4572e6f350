// Stand-in for UnityEngine.CapsuleCollider (Unity 4): a capsule given by centre, radius and height,
// along the y axis of its transform (Unity's default direction). Its world box is the exact box
// around the scaled, rotated capsule: the radius scales by the larger of x and z, the height by y.
using System;

namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        private Vector3 _center = Vector3.zero;
        private float _radius = 0.5f;
        private float _height = 2f;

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

        public float height
        {
            get { return _height; }
            set { _height = value; }
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = _center;
            float d = _radius * 2f;
            size = new Vector3(d, Math.Max(_height, d), d);
        }

        internal override void GetShapeKey(out Vector3 a, out Vector3 b)
        {
            a = _center;
            b = new Vector3(_radius, _height, 0f);
        }

        internal override void ComputeWorldBox(Vector3 position, Quaternion rotation, Vector3 scale, out Vector3 min, out Vector3 max)
        {
            Vector3 c = position + rotation * new Vector3(_center.x * scale.x, _center.y * scale.y, _center.z * scale.z);
            float r = _radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.z));
            float halfSegment = Math.Max(0f, _height * 0.5f * Math.Abs(scale.y) - r);
            Vector3 a = rotation * Vector3.up * halfSegment;
            float ex = Math.Abs(a.x) + r;
            float ey = Math.Abs(a.y) + r;
            float ez = Math.Abs(a.z) + r;
            min = new Vector3(c.x - ex, c.y - ey, c.z - ez);
            max = new Vector3(c.x + ex, c.y + ey, c.z + ez);
        }
    }
}

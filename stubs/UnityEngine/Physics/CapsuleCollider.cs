// Stand-in for UnityEngine.CapsuleCollider (Unity 4): a capsule given by centre, radius, height and
// direction (0 = x, 1 = y, 2 = z axis of its transform). Its world box is the exact box around the
// scaled, rotated capsule: the radius scales by the larger of the two cross axes, the height by the
// capsule's own axis.
using System;

namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        private Vector3 _center = Vector3.zero;
        private float _radius = 0.5f;
        private float _height = 2f;
        private int _direction = 1;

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
            float h = Math.Max(_height, d);
            if (_direction == 0)
            {
                size = new Vector3(h, d, d);
            }
            else if (_direction == 2)
            {
                size = new Vector3(d, d, h);
            }
            else
            {
                size = new Vector3(d, h, d);
            }
        }

        internal override void GetShapeKey(out Vector3 a, out Vector3 b)
        {
            a = _center;
            b = new Vector3(_radius, _height, _direction);
        }

        internal override void ComputeWorldBox(Vector3 position, Quaternion rotation, Vector3 scale, out Vector3 min, out Vector3 max)
        {
            Vector3 c = position + rotation * new Vector3(_center.x * scale.x, _center.y * scale.y, _center.z * scale.z);
            float sx = Math.Abs(scale.x);
            float sy = Math.Abs(scale.y);
            float sz = Math.Abs(scale.z);
            Vector3 axis;
            float axisScale;
            float crossScale;
            if (_direction == 0)
            {
                axis = Vector3.right;
                axisScale = sx;
                crossScale = Math.Max(sy, sz);
            }
            else if (_direction == 2)
            {
                axis = Vector3.forward;
                axisScale = sz;
                crossScale = Math.Max(sx, sy);
            }
            else
            {
                axis = Vector3.up;
                axisScale = sy;
                crossScale = Math.Max(sx, sz);
            }
            float r = _radius * crossScale;
            float halfSegment = Math.Max(0f, _height * 0.5f * axisScale - r);
            Vector3 a = rotation * axis * halfSegment;
            float ex = Math.Abs(a.x) + r;
            float ey = Math.Abs(a.y) + r;
            float ez = Math.Abs(a.z) + r;
            min = new Vector3(c.x - ex, c.y - ey, c.z - ez);
            max = new Vector3(c.x + ex, c.y + ey, c.z + ez);
        }
    }
}

// Stand-in for UnityEngine.Collider (Unity 4): the base of every collider shape. Each shape gives a
// local box (centre and size in its own transform's space); `bounds` is that box carried through the
// transform into an axis-aligned world box, which is all the physics stand-in tests against.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool _enabled = true;
        private bool _isTrigger;

        // Bumped each time the collider is switched off, so the physics stand-in sees an off/on
        // toggle within one frame as the end of every trigger and contact pair (and a new start).
        internal int generation;

        public Collider()
        {
            Physics.MarkCollidersDirty();
        }

        protected internal override void OnCloned()
        {
            base.OnCloned();
            // The copied cache belongs to the original's transforms.
            _cacheValid = false;
            _chain = null;
            _chainPosition = null;
            _chainRotation = null;
            _chainScale = null;
            _chainLength = 0;
            Physics.MarkCollidersDirty();
        }

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled && !value)
                {
                    generation++;
                }
                _enabled = value;
            }
        }

        public bool isTrigger
        {
            get { return _isTrigger; }
            set
            {
                if (_isTrigger != value)
                {
                    generation++;
                }
                _isTrigger = value;
            }
        }

        /// <summary>
        /// The nearest Rigidbody on this object or up its parents, or null.
        /// </summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                Transform t = transform;
                while (t != null)
                {
                    Rigidbody body = (Rigidbody)t.GetComponent(typeof(Rigidbody));
                    if (body != null)
                    {
                        return body;
                    }
                    t = t.parent;
                }
                return null;
            }
        }

        /// <summary>
        /// World axis-aligned box around the collider.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 min;
                Vector3 max;
                GetWorldBox(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        /// <summary>
        /// The collider's box in its own transform's space (centre and full size).
        /// </summary>
        internal virtual void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }

        // The last world box, and what it was computed from: the shape key and every transform up
        // the parent chain with its local pose. Reused while none of them changed.
        private bool _cacheValid;
        private Vector3 _cacheMin;
        private Vector3 _cacheMax;
        private Vector3 _cacheKeyA;
        private Vector3 _cacheKeyB;
        private Transform[] _chain;
        private Vector3[] _chainPosition;
        private Quaternion[] _chainRotation;
        private Vector3[] _chainScale;
        private int _chainLength;

        /// <summary>
        /// Two vectors that change whenever the shape's own settings change.
        /// </summary>
        internal virtual void GetShapeKey(out Vector3 a, out Vector3 b)
        {
            GetLocalBox(out a, out b);
        }

        /// <summary>
        /// The world axis-aligned box of the collider (cached while nothing it depends on changed).
        /// </summary>
        internal void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 keyA;
            Vector3 keyB;
            GetShapeKey(out keyA, out keyB);
            if (_cacheValid && Same(keyA, _cacheKeyA) && Same(keyB, _cacheKeyB) && ChainUnchanged())
            {
                min = _cacheMin;
                max = _cacheMax;
                return;
            }
            Transform t = transform;
            Vector3 position;
            Quaternion rotation;
            Vector3 scale;
            WorldPose(t, out position, out rotation, out scale);
            ComputeWorldBox(position, rotation, scale, out min, out max);
            // Remember the chain.
            int length = 0;
            for (Transform p = t; !ReferenceEquals(p, null); p = p.parent)
            {
                length++;
            }
            if (_chain == null || _chain.Length < length)
            {
                _chain = new Transform[length];
                _chainPosition = new Vector3[length];
                _chainRotation = new Quaternion[length];
                _chainScale = new Vector3[length];
            }
            int i = 0;
            for (Transform p = t; !ReferenceEquals(p, null); p = p.parent)
            {
                _chain[i] = p;
                _chainPosition[i] = p.localPosition;
                _chainRotation[i] = p.localRotation;
                _chainScale[i] = p.localScale;
                i++;
            }
            _chainLength = length;
            _cacheKeyA = keyA;
            _cacheKeyB = keyB;
            _cacheMin = min;
            _cacheMax = max;
            _cacheValid = true;
        }

        private bool ChainUnchanged()
        {
            Transform p = transform;
            for (int i = 0; i < _chainLength; i++)
            {
                if (!ReferenceEquals(p, _chain[i]))
                {
                    return false;
                }
                Vector3 lp = p.localPosition;
                Quaternion lr = p.localRotation;
                Vector3 ls = p.localScale;
                Vector3 cp = _chainPosition[i];
                Quaternion cr = _chainRotation[i];
                Vector3 cs = _chainScale[i];
                if (!Same(lp, cp) || !Same(ls, cs) || lr.x != cr.x || lr.y != cr.y || lr.z != cr.z || lr.w != cr.w)
                {
                    return false;
                }
                p = p.parent;
            }
            return ReferenceEquals(p, null);
        }

        private static bool Same(Vector3 a, Vector3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        /// <summary>
        /// World position, rotation and scale of a transform from its parent chain, in one walk.
        /// </summary>
        internal static void WorldPose(Transform t, out Vector3 position, out Quaternion rotation, out Vector3 scale)
        {
            Transform parent = t.parent;
            if (ReferenceEquals(parent, null))
            {
                position = t.localPosition;
                rotation = t.localRotation;
                scale = t.localScale;
                return;
            }
            Vector3 pp;
            Quaternion pr;
            Vector3 ps;
            WorldPose(parent, out pp, out pr, out ps);
            Vector3 lp = t.localPosition;
            Vector3 ls = t.localScale;
            position = pp + pr * new Vector3(lp.x * ps.x, lp.y * ps.y, lp.z * ps.z);
            rotation = pr * t.localRotation;
            scale = new Vector3(ps.x * ls.x, ps.y * ls.y, ps.z * ls.z);
        }

        /// <summary>
        /// The world axis-aligned box around the local box carried through the given world pose.
        /// </summary>
        internal virtual void ComputeWorldBox(Vector3 position, Quaternion rotation, Vector3 scale, out Vector3 min, out Vector3 max)
        {
            Vector3 center;
            Vector3 size;
            GetLocalBox(out center, out size);
            Vector3 c = position + rotation * new Vector3(center.x * scale.x, center.y * scale.y, center.z * scale.z);
            Vector3 ax = rotation * new Vector3(size.x * 0.5f * scale.x, 0f, 0f);
            Vector3 ay = rotation * new Vector3(0f, size.y * 0.5f * scale.y, 0f);
            Vector3 az = rotation * new Vector3(0f, 0f, size.z * 0.5f * scale.z);
            // Each world extent is the sum of the three rotated half-axes' absolute parts.
            float ex = Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x);
            float ey = Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y);
            float ez = Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z);
            min = new Vector3(c.x - ex, c.y - ey, c.z - ez);
            max = new Vector3(c.x + ex, c.y + ey, c.z + ez);
        }
    }
}

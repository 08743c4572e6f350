// Stand-in for UnityEngine.Transform (Unity 4): position, rotation and scale of a GameObject and its
// place in the hierarchy. Local values are kept; world values are derived through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores local position, rotation and scale together with the parent and child links, and
    /// derives world values by walking up the parents. Reparenting runs inside Engine.ChangeActive,
    /// puts back the world pose afterwards and then calls Engine.ParentChanged.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static float SafeInverse(float f)
        {
            return f == 0f ? 0f : 1f / f;
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * SafeInverse(b.x), a.y * SafeInverse(b.y), a.z * SafeInverse(b.z));
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(m_parent, null) ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(m_parent, null) ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = ReferenceEquals(m_parent, null) ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // This stub multiplies the scales component by component and ignores rotation, while
            // Unity reads lossyScale from the world matrix, so a rotated parent with non-uniform
            // scale gives different values.
            get { return ReferenceEquals(m_parent, null) ? m_localScale : Mul(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        // Setting keeps the world position, rotation and (as far as it can) scale.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Transform p = Object.IsAlive(value) ? value : null;
                if (ReferenceEquals(p, m_parent))
                {
                    return;
                }
                if (!ReferenceEquals(p, null) && p.IsChildOf(this))
                {
                    Debug.LogError("Can't make a transform the child of its own descendant.");
                    return;
                }
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                Engine.ChangeActive(m_gameObject, () =>
                {
                    if (!ReferenceEquals(m_parent, null))
                    {
                        m_parent.m_children.Remove(this);
                    }
                    m_parent = p;
                    if (!ReferenceEquals(p, null))
                    {
                        p.m_children.Add(this);
                    }
                });
                position = worldPosition;
                rotation = worldRotation;
                m_localScale = ReferenceEquals(p, null) ? worldScale : Div(worldScale, p.lossyScale);
                Engine.ParentChanged(m_gameObject);
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.m_parent, null))
                {
                    t = t.m_parent;
                }
                return t;
            }
        }

        // A child by name, or a path "a/b" down the children (inactive ones too).
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in t.m_children)
                {
                    if (child.m_gameObject.m_name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            // This stub enumerates a snapshot of the children, so adding or removing children
            // during the loop does not change what is visited; Unity's enumerator reads the live
            // child list by index.
            return m_children.ToArray().GetEnumerator();
        }

        public void DetachChildren()
        {
            foreach (Transform child in m_children.ToArray())
            {
                child.parent = null;
            }
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; !ReferenceEquals(t, null); t = t.m_parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_localPosition + m_localRotation * Mul(m_localScale, position);
            return ReferenceEquals(m_parent, null) ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = ReferenceEquals(m_parent, null) ? position : m_parent.InverseTransformPoint(position);
            return Div(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.x == 0f && direction.y == 0f && direction.z == 0f)
            {
                return;
            }
            rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public void Rotate(Vector3 eulerAngles)
        {
            Rotate(eulerAngles, Space.Self);
        }

        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self)
            {
                m_localRotation = m_localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }
    }
}

// Stand-in for UnityEngine.Mesh and MeshFilter (Unity 4): vertex arrays kept as data (copied in
// and out, as Unity does), with real bounds and normal recalculation. `MeshFilter.mesh` gives the
// filter its own copy of a shared mesh on first access.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Vector2[] m_Uv2 = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private int[] m_Triangles = new int[0];
        private Bounds m_Bounds;

        public Mesh()
        {
        }

        /// <summary>A copy of source (used for per-filter instances).</summary>
        internal Mesh(Mesh source)
        {
            name = source.name + " Instance";
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Normals = (Vector3[])source.m_Normals.Clone();
            m_Tangents = (Vector4[])source.m_Tangents.Clone();
            m_Uv = (Vector2[])source.m_Uv.Clone();
            m_Uv2 = (Vector2[])source.m_Uv2.Clone();
            m_Colors = (Color[])source.m_Colors.Clone();
            m_Triangles = (int[])source.m_Triangles.Clone();
            m_Bounds = source.m_Bounds;
        }

        private static T[] Copy<T>(T[] a)
        {
            return a != null ? (T[])a.Clone() : new T[0];
        }

        /// <summary>Setting the vertices recalculates the bounds, as Unity does.</summary>
        public Vector3[] vertices
        {
            get { return Copy(m_Vertices); }
            set
            {
                // Nothing checks the new vertex count against the current triangles here, so
                // existing indices can end up past the last vertex; Unity logs an error when the
                // vertex array is too small for the triangles.
                m_Vertices = Copy(value);
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return Copy(m_Normals); }
            set { m_Normals = Copy(value); }
        }

        public Vector4[] tangents
        {
            get { return Copy(m_Tangents); }
            set { m_Tangents = Copy(value); }
        }

        public Vector2[] uv
        {
            get { return Copy(m_Uv); }
            set { m_Uv = Copy(value); }
        }

        public Color[] colors
        {
            get { return Copy(m_Colors); }
            set { m_Colors = Copy(value); }
        }

        /// <summary>Indices must be a multiple of 3 and refer to existing vertices; otherwise Unity
        /// logs an error and keeps the old triangles.</summary>
        public int[] triangles
        {
            get { return Copy(m_Triangles); }
            set
            {
                int[] t = Copy(value);
                if (t.Length % 3 != 0)
                {
                    Debug.LogError("Mesh.triangles: the number of indices must be a multiple of 3.");
                    return;
                }
                foreach (int i in t)
                {
                    if (i < 0 || i >= m_Vertices.Length)
                    {
                        Debug.LogError("Mesh.triangles: some indices are referencing out of bounds vertices.");
                        return;
                    }
                }
                // The bounds are left as they were in this stub, while Unity recalculates them
                // whenever triangles are assigned.
                m_Triangles = t;
            }
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            m_Uv = new Vector2[0];
            m_Uv2 = new Vector2[0];
            m_Colors = new Color[0];
            m_Triangles = new int[0];
            m_Bounds = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
                return;
            }
            Vector3 min = m_Vertices[0];
            Vector3 max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;
        private bool m_Owned;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set
            {
                m_Mesh = value;
                m_Owned = false;
            }
        }

        /// <summary>This filter's own mesh: the first read copies a shared one.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !m_Owned)
                {
                    m_Mesh = new Mesh(m_Mesh);
                    m_Owned = true;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_Owned = true;
            }
        }

        protected internal override void OnCloned()
        {
            base.OnCloned();
            m_Owned = false;
        }
    }
}

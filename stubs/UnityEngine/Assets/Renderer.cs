// Stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer (Unity 4): nothing is
// drawn; a renderer holds enabled and its materials. Reading `material`/`materials` gives this
// renderer its own copy of a shared material on first access, as Unity does. Once a frame a renderer
// whose position enters or leaves the main camera's view sends OnBecameVisible/OnBecameInvisible.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private bool[] m_Owned = new bool[0];
        private bool m_Visible;

        static Renderer()
        {
            Engine.FrameStarting += SendVisibility;
        }

        // In view: in front of the main camera between its clip planes, inside the viewport.
        private static void SendVisibility()
        {
            Camera cam = Camera.main;
            foreach (Renderer r in Object.FindObjectsOfType(typeof(Renderer)))
            {
                Vector3 v = cam != null ? cam.WorldToViewportPoint(r.transform.position) : Vector3.zero;
                bool visible = cam != null && r.enabled && v.z > cam.nearClipPlane && v.z < cam.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
                if (visible != r.m_Visible)
                {
                    r.m_Visible = visible;
                    r.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        public Renderer()
        {
            enabled = true;
        }

        public bool enabled { get; set; }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetSlot0(value, false); }
        }

        /// <summary>This renderer's own material: the first read copies a shared one.</summary>
        public Material material
        {
            get { return m_Materials.Length > 0 ? Instance(0) : null; }
            set { SetSlot0(value, true); }
        }

        private Material Instance(int i)
        {
            Material m = m_Materials[i];
            if (m != null && !m_Owned[i])
            {
                Material copy = new Material(m);
                copy.name = m.name + " (Instance)";
                m_Materials[i] = copy;
                m_Owned[i] = true;
                return copy;
            }
            return m;
        }

        private void SetSlot0(Material value, bool owned)
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[1];
                m_Owned = new bool[1];
            }
            m_Materials[0] = value;
            m_Owned[0] = owned;
        }

        /// <summary>A clone shares the original's materials until it reads `material` itself.</summary>
        protected internal override void OnCloned()
        {
            base.OnCloned();
            m_Materials = (Material[])m_Materials.Clone();
            m_Owned = new bool[m_Materials.Length];
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}

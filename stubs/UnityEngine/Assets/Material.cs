// Stand-in for UnityEngine.Material (Unity 4): a shader and named colors, textures, texture
// offsets/scales and floats, kept as plain data ("_Color" and "_MainTex" back color/mainTexture).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
            m_Colors["_Color"] = new Color(1f, 1f, 1f, 1f);
        }

        /// <summary>A copy of source: same shader, name and properties.</summary>
        public Material(Material source)
        {
            if (source == null)
            {
                m_Colors["_Color"] = new Color(1f, 1f, 1f, 1f);
                return;
            }
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
            m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
        }

        public Shader shader { get; set; }

        /// <summary>
        /// Starts at 0 and never looks at the shader in this stub, whereas Unity's material reports
        /// its shader's render queue until a queue is set on it.
        /// </summary>
        public int renderQueue { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string propertyName, Color color)
        {
            m_Colors[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            m_Textures[propertyName] = texture;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_Textures.TryGetValue(propertyName, out t) ? t : null;
        }
    }
}

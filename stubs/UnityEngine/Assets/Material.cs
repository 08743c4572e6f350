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

        /// <summary>A material from shader source text; the shader takes the quoted name after
        /// "Shader" when there is one.</summary>
        public Material(string contents)
            : this(Shader.Find(ShaderNameOf(contents)))
        {
        }

        private static string ShaderNameOf(string contents)
        {
            if (contents != null)
            {
                int i = contents.IndexOf("Shader", System.StringComparison.Ordinal);
                int q1 = i >= 0 ? contents.IndexOf('"', i) : -1;
                int q2 = q1 >= 0 ? contents.IndexOf('"', q1 + 1) : -1;
                if (q2 > q1)
                {
                    return contents.Substring(q1 + 1, q2 - q1 - 1);
                }
            }
            return "Custom";
        }

        public Shader shader { get; set; }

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

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public bool HasProperty(string propertyName)
        {
            return m_Colors.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName)
                || m_Floats.ContainsKey(propertyName) || m_Vectors.ContainsKey(propertyName);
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

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_Offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return m_Offsets.TryGetValue(propertyName, out v) ? v : new Vector2(0f, 0f);
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            m_Scales[propertyName] = scale;
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 v;
            return m_Scales.TryGetValue(propertyName, out v) ? v : new Vector2(1f, 1f);
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float f;
            return m_Floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            m_Vectors[propertyName] = vector;
        }

        public Vector4 GetVector(string propertyName)
        {
            Vector4 v;
            return m_Vectors.TryGetValue(propertyName, out v) ? v : new Vector4(0f, 0f, 0f, 0f);
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null)
            {
                return;
            }
            m_Colors = new Dictionary<string, Color>(mat.m_Colors);
            m_Textures = new Dictionary<string, Texture>(mat.m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(mat.m_Offsets);
            m_Scales = new Dictionary<string, Vector2>(mat.m_Scales);
            m_Floats = new Dictionary<string, float>(mat.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(mat.m_Vectors);
        }
    }
}

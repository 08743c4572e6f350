// Stand-in for UnityEngine.Shader (Unity 4): just a name. Shader.Find gives the same named Shader
// for the same name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_ByName = new Dictionary<string, Shader>();
        private static bool s_Subscribed;

        public Shader()
        {
        }

        /// <summary>
        /// Any name gives a Shader here; Unity's Shader.Find returns null for a shader it can't
        /// find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (!s_Subscribed)
            {
                s_Subscribed = true;
                Engine.Resetting += () => s_ByName.Clear();
            }
            Shader shader;
            if (!s_ByName.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                s_ByName[name] = shader;
            }
            return shader;
        }
    }
}

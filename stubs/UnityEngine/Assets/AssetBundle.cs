// Stand-in for UnityEngine.AssetBundle (Unity 4): what a downloaded .unity3d file gives. It is named
// after the file. A scene bundle (the default) carries its level name and holds no assets; a
// texture bundle (a name with "Textures" in it, or a file whose text starts with "textures")
// hands out a blank Texture2D for any name asked, named as asked. After Unload the bundle is
// destroyed and loads nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Texture2D> m_Textures = new Dictionary<string, Texture2D>();
        private bool m_Unloaded;

        /// <summary>Host/WWW side: a bundle of that name; a scene bundle carries levelName.</summary>
        public AssetBundle(string name, bool textures)
        {
            this.name = name;
            isTextureBundle = textures;
        }

        /// <summary>Texture size handed out by texture bundles.</summary>
        public const int BlankTextureSize = 64;

        public bool isTextureBundle { get; private set; }

        public bool Contains(string name)
        {
            return !m_Unloaded && isTextureBundle && !string.IsNullOrEmpty(name);
        }

        public Object Load(string name, Type type)
        {
            if (m_Unloaded)
            {
                Debug.LogError("AssetBundle " + this.name + " has been unloaded");
                return null;
            }
            if (!Contains(name) || (type != null && !type.IsAssignableFrom(typeof(Texture2D))))
            {
                return null;
            }
            Texture2D t;
            if (!m_Textures.TryGetValue(name, out t) || t == null)
            {
                t = new Texture2D(BlankTextureSize, BlankTextureSize);
                t.name = name;
                m_Textures[name] = t;
            }
            return t;
        }

        /// <summary>Frees the bundle; with true, the textures it handed out are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (m_Unloaded)
            {
                return;
            }
            m_Unloaded = true;
            if (unloadAllLoadedObjects)
            {
                foreach (Texture2D t in m_Textures.Values)
                {
                    if (t != null)
                    {
                        DestroyImmediate(t);
                    }
                }
            }
            m_Textures.Clear();
            DestroyImmediate(this);
        }
    }
}

// Stand-in for UnityEngine.Resources (Unity 4): a registry the host fills with Register(path, asset)
// (paths like "Crosshair/X/red", no extension). A GameObject registered is made an asset (a prefab,
// outside the scene). Load finds by path (first registered that fits the type), LoadAll gives
// everything at or under a folder path; a missing name gives null, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private struct Entry
        {
            public string path;
            public Object asset;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        // ---- host API ----

        /// <summary>Registers an asset under a Resources path (a GameObject becomes a prefab).</summary>
        public static void Register(string path, Object asset)
        {
            if (path == null || asset == null)
            {
                throw new ArgumentNullException(path == null ? "path" : "asset");
            }
            GameObject go = asset as GameObject;
            if (go != null)
            {
                Engine.MarkAsset(go);
            }
            if (string.IsNullOrEmpty(asset.name))
            {
                string p = Normalize(path);
                asset.name = p.Substring(p.LastIndexOf('/') + 1);
            }
            s_Entries.Add(new Entry { path = Normalize(path), asset = asset });
        }

        internal static void ResetState()
        {
            s_Entries.Clear();
        }

        // ---- Unity API ----

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            string p = Normalize(path);
            foreach (Entry e in s_Entries)
            {
                if (e.path == p && Fits(e.asset, systemTypeInstance))
                {
                    return e.asset;
                }
            }
            return null;
        }

        /// <summary>Every asset of the type registered at the path or anywhere under it.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string p = Normalize(path ?? "");
            List<Object> found = new List<Object>();
            foreach (Entry e in s_Entries)
            {
                bool under = p.Length == 0 || e.path == p || e.path.StartsWith(p + "/", StringComparison.Ordinal);
                if (under && Fits(e.asset, systemTypeInstance))
                {
                    found.Add(e.asset);
                }
            }
            return found.ToArray();
        }

        private static bool Fits(Object asset, Type type)
        {
            return asset != null && (type == null || type.IsInstanceOfType(asset));
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }
    }
}

// Stand-in for UnityEngine.WWW (Unity 4): no network. A `file:` URL reads that file; an http(s) URL
// reads `<root>/<host>/<path>` where root is WWW.root (host-set) or the WWW_ROOT environment
// variable; with a query the file `<root>/<host>/<path>?<query>` is tried first, then the path
// alone. A missing file (or no root) gives error "404 Not Found" and empty text. The request is
// done at once (isDone, progress 1). A .unity3d file gives an AssetBundle named after the file.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        /// <summary>Host setting: the folder standing in for the web; null means WWW_ROOT.</summary>
        public static string root;

        private readonly string m_File;
        private byte[] m_Bytes;
        private string m_Error;
        private AssetBundle m_Bundle;
        private bool m_BundleMade;

        public WWW(string url)
        {
            m_File = Resolve(url);
            if (m_File == null)
            {
                m_Error = "404 Not Found";
                m_Bytes = new byte[0];
                return;
            }
            try
            {
                m_Bytes = File.ReadAllBytes(m_File);
            }
            catch (Exception e)
            {
                m_Error = e.Message;
                m_Bytes = new byte[0];
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }

        /// <summary>Null when the request succeeded.</summary>
        public string error
        {
            get { return m_Error; }
        }

        /// <summary>The body as UTF-8 text (a leading byte-order mark dropped).</summary>
        public string text
        {
            get
            {
                int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
            }
        }

        /// <summary>The bundle a .unity3d file holds (null for anything else or on error).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_BundleMade)
                {
                    m_BundleMade = true;
                    if (m_Error == null && m_File != null && m_File.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase))
                    {
                        string name = Path.GetFileNameWithoutExtension(m_File);
                        string body = text.TrimStart();
                        bool textures = body.StartsWith("textures", StringComparison.OrdinalIgnoreCase)
                            || (!body.StartsWith("scene", StringComparison.OrdinalIgnoreCase) && name.IndexOf("Textures", StringComparison.OrdinalIgnoreCase) >= 0);
                        m_Bundle = new AssetBundle(name, textures);
                    }
                }
                return m_Bundle;
            }
        }

        /// <summary>The text with the characters a URL reserves escaped, for a query value.</summary>
        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        public void Dispose()
        {
            m_Bytes = new byte[0];
        }

        /// <summary>The existing local file the URL stands for, or null.</summary>
        private static string Resolve(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string path;
                try
                {
                    path = new Uri(url).LocalPath;
                }
                catch (UriFormatException)
                {
                    path = url.Substring(5);
                    while (path.StartsWith("//", StringComparison.Ordinal))
                    {
                        path = path.Substring(1);
                    }
                }
                return File.Exists(path) ? path : null;
            }
            string rest;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                rest = url.Substring(7);
            }
            else if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                rest = url.Substring(8);
            }
            else
            {
                return null;
            }
            string top = root;
            if (string.IsNullOrEmpty(top))
            {
                top = Environment.GetEnvironmentVariable("WWW_ROOT");
            }
            if (string.IsNullOrEmpty(top))
            {
                return null;
            }
            int hash = rest.IndexOf('#');
            if (hash >= 0)
            {
                rest = rest.Substring(0, hash);
            }
            int q = rest.IndexOf('?');
            string pathPart = q >= 0 ? rest.Substring(0, q) : rest;
            string query = q >= 0 ? rest.Substring(q + 1) : null;
            int slash = pathPart.IndexOf('/');
            string host = slash >= 0 ? pathPart.Substring(0, slash) : pathPart;
            string path2 = slash >= 0 ? pathPart.Substring(slash + 1) : "";
            int colon = host.IndexOf(':');
            if (colon >= 0)
            {
                host = host.Substring(0, colon);
            }
            string baseDir = Path.GetFullPath(top);
            string plain = Path.Combine(baseDir, host, Uri.UnescapeDataString(path2));
            if (query != null)
            {
                string withQuery = Inside(baseDir, plain + "?" + query);
                if (withQuery != null && File.Exists(withQuery))
                {
                    return withQuery;
                }
                string unescaped = Inside(baseDir, plain + "?" + Uri.UnescapeDataString(query));
                if (unescaped != null && File.Exists(unescaped))
                {
                    return unescaped;
                }
            }
            string file = Inside(baseDir, plain);
            return file != null && File.Exists(file) ? file : null;
        }

        /// <summary>The full path when it lies inside the root folder, else null.</summary>
        private static string Inside(string baseDir, string path)
        {
            string full = Path.GetFullPath(path);
            string prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) ? baseDir : baseDir + Path.DirectorySeparatorChar;
            return full.StartsWith(prefix, StringComparison.Ordinal) ? full : null;
        }
    }
}

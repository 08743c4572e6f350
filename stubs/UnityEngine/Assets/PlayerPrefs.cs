// Stand-in for UnityEngine.PlayerPrefs (Unity 4): a key/value store of ints, floats and strings.
// The host may back it with a file (PlayerPrefs.UseFile): the file is loaded if it exists and every
// later Set/Delete/Save writes the whole store back, one `key<TAB>type<TAB>value` line a key
// (type int, float or string; backslash, tab and line breaks escaped as \\ \t \n \r).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static string s_File;

        // ---- host API ----

        /// <summary>Backs the store with a file: loads it (when it exists) into the store, and
        /// writes the store back to it on every change.</summary>
        public static void UseFile(string path)
        {
            s_File = path;
            if (path != null && File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    ParseLine(line);
                }
            }
        }

        internal static void ResetState()
        {
            s_Values.Clear();
            s_File = null;
        }

        // ---- Unity API ----

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return key != null && s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return key != null && s_Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return key != null && s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void Save()
        {
            Write();
        }

        // ---- storage ----

        private static void Set(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            s_Values[key] = value;
            // Every Set writes the file at once in this stub; Unity keeps changes in memory and
            // writes them on Save or when the application quits.
            Write();
        }

        private static void Write()
        {
            // Without a file the values last only as long as the process, while Unity keeps them
            // between runs.
            if (s_File == null)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in s_Values)
            {
                string type;
                string text;
                if (kv.Value is int)
                {
                    type = "int";
                    text = ((int)kv.Value).ToString(CultureInfo.InvariantCulture);
                }
                else if (kv.Value is float)
                {
                    type = "float";
                    text = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
                }
                else
                {
                    type = "string";
                    text = (string)kv.Value;
                }
                sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(s_File));
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(s_File, sb.ToString(), new UTF8Encoding(false));
        }

        private static void ParseLine(string line)
        {
            string[] parts = line.Split('\t');
            if (parts.Length != 3)
            {
                return;
            }
            string key = Unescape(parts[0]);
            string text = Unescape(parts[2]);
            switch (parts[1])
            {
                case "int":
                    int i;
                    if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    {
                        s_Values[key] = i;
                    }
                    break;
                case "float":
                    float f;
                    if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                    {
                        s_Values[key] = f;
                    }
                    break;
                case "string":
                    s_Values[key] = text;
                    break;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0)
            {
                return s;
            }
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}

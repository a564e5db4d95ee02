// Stand-in for UnityEngine.PlayerPrefs (Unity 5 engine, absent here): a typed store kept in PlayerPrefs.txt under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        static Dictionary<string, object> store;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Store
        {
            get
            {
                if (store == null)
                {
                    store = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            string key = Unescape(parts[1]);
                            string value = Unescape(parts[2]);
                            if (parts[0] == "i")
                            {
                                store[key] = int.Parse(value, CultureInfo.InvariantCulture);
                            }
                            else if (parts[0] == "f")
                            {
                                store[key] = float.Parse(value, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                store[key] = value;
                            }
                        }
                    }
                }
                return store;
            }
        }

        /// <summary>
        /// Has no Unity counterpart: unsaved changes are dropped, and the next access reads the
        /// file again.
        /// </summary>
        public static void Reload()
        {
            store = null;
        }

        public static void Save()
        {
            // If no key has been read or set since start or Reload, nothing is written and the
            // file is left as it is.
            if (store == null)
            {
                return;
            }
            var text = new StringBuilder();
            foreach (var pair in store)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : pair.Value.ToString();
                text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, text.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    result.Append(s[i]);
                }
            }
            return result.ToString();
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Store.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Store.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Store.Remove(key);
        }

        public static void DeleteAll()
        {
            Store.Clear();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Store[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Store[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Store[key] = value ?? "";
        }
    }
}

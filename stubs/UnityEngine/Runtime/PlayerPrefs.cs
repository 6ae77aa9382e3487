// Stand-in for the Unity engine's API (UnityEngine.PlayerPrefs): preferences kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_data;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        // Read from the file on first use after a (re)start; one line per key: type, key, value.
        private static Dictionary<string, object> Data
        {
            get
            {
                if (s_data == null)
                {
                    s_data = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length != 3)
                            {
                                continue;
                            }
                            string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
                            s_data[key] = p[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                                : p[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : value;
                        }
                    }
                }
                return s_data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Data[key] = value ?? "";
        }

        public static bool HasKey(string key)
        {
            return Data.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Data.Clear();
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Data)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void Reset()
        {
            s_data = null;
        }
    }
}

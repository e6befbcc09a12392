// Stand-in for UnityEngine.PlayerPrefs: kept in memory, written by Save to PlayerPrefs.txt under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        // Unity passes a null key to the native side as an empty one.
        public static int GetInt(string key, int defaultValue = 0) => s_Values.TryGetValue(key ?? "", out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => s_Values.TryGetValue(key ?? "", out object v) && v is float f ? f : defaultValue;

        public static string GetString(string key, string defaultValue = "") => s_Values.TryGetValue(key ?? "", out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => s_Values[key ?? ""] = value;

        public static void SetFloat(string key, float value) => s_Values[key ?? ""] = value;

        public static bool HasKey(string key) => s_Values.ContainsKey(key ?? "");

        // One line per key: type letter, escaped key, escaped value, tab-separated.
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in s_Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString();
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void Load()
        {
            s_Values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                if (parts[0] == "i") s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (parts[0] == "f") s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                else s_Values[key] = value;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length)
                {
                    sb.Append(s[i]);
                    continue;
                }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}

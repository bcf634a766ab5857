// Stand-in for UnityEngine.PlayerPrefs (Unity is not here): kept in "PlayerPrefs.txt" in
// Application.persistentDataPath, read lazily (again when that folder changes), written on each change and Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_Folder;

        static Dictionary<string, object> Values
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (s_Values != null && s_Folder == folder) return s_Values;
                s_Folder = folder;
                s_Values = new Dictionary<string, object>();
                string file = Path.Combine(folder, "PlayerPrefs.txt");
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var p = line.Split(' ', 3);
                        if (p.Length < 3) continue;
                        string key = Uri.UnescapeDataString(p[1]);
                        if (p[0] == "i" && int.TryParse(p[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) s_Values[key] = i;
                        else if (p[0] == "f" && float.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) s_Values[key] = f;
                        else if (p[0] == "s") s_Values[key] = Uri.UnescapeDataString(p[2]);
                    }
                return s_Values;
            }
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string k = Uri.EscapeDataString(kv.Key);
                if (kv.Value is int i) sb.Append("i ").Append(k).Append(' ').Append(i.ToString(CultureInfo.InvariantCulture)).Append('\n');
                else if (kv.Value is float f) sb.Append("f ").Append(k).Append(' ').Append(f.ToString("R", CultureInfo.InvariantCulture)).Append('\n');
                else sb.Append("s ").Append(k).Append(' ').Append(Uri.EscapeDataString((string)kv.Value)).Append('\n');
            }
            Directory.CreateDirectory(s_Folder);
            File.WriteAllText(Path.Combine(s_Folder, "PlayerPrefs.txt"), sb.ToString());
        }

        /// <summary>
        /// Every set rewrites the whole file at once, unlike Unity, which holds changes in memory
        /// and writes them to disk on Save or when the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        internal static void Reset() { s_Values = null; s_Folder = null; }
    }
}

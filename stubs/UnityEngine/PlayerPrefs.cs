// Stand-in for UnityEngine.PlayerPrefs (saved to the file named by env PLAYERPREFS_PATH, else a file in the temp folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> prefs;
        private static string loadedPath;

        private static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(Path.GetTempPath(), "snowball-playerprefs.txt"); }
        }

        // Each line: type, key, value (key and text escaped), tab separated.
        private static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null && loadedPath == FilePath) return prefs;
                loadedPath = FilePath;
                prefs = new Dictionary<string, object>();
                if (File.Exists(loadedPath))
                {
                    foreach (string line in File.ReadAllLines(loadedPath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]);
                        if (p[0] == "i") prefs[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
                        else if (p[0] == "f") prefs[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
                        else prefs[key] = Uri.UnescapeDataString(p[2]);
                    }
                }
                return prefs;
            }
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in Prefs)
            {
                string key = Uri.EscapeDataString(kv.Key);
                if (kv.Value is int i) lines.Add("i\t" + key + "\t" + i.ToString(CultureInfo.InvariantCulture));
                else if (kv.Value is float f) lines.Add("f\t" + key + "\t" + f.ToString("R", CultureInfo.InvariantCulture));
                else lines.Add("s\t" + key + "\t" + Uri.EscapeDataString((string)kv.Value));
            }
            File.WriteAllLines(loadedPath, lines);
        }

        private static void Set(string key, object value)
        {
            Prefs[key] = value;
            // Every set rewrites the whole file at once, and so does DeleteAll. Unity keeps
            // changes in memory until Save is called or the application quits.
            Save();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }
    }
}

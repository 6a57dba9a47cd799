// Stand-in for Unity's engine (not the real engine): PlayerPrefs, kept in PlayerPrefs.folder/PlayerPrefs.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// The default folder is under the system temp folder in this stub. Unity keeps prefs per
        /// company and product in a platform store, such as the registry on Windows.
        /// </summary>
        static string m_Folder = Path.Combine(Path.GetTempPath(), "game-playerprefs");
        static Dictionary<string, string> values;

        // host-only: where the file lives; setting it reloads from the new folder.
        public static string folder
        {
            get => m_Folder;
            set { m_Folder = value; values = null; }
        }

        static string FilePath => Path.Combine(m_Folder, "PlayerPrefs.txt");

        // Each value is kept as its type letter followed by its text.
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string[] kv in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(kv => kv.Length == 2))
                            values[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
                }
                return values;
            }
        }

        static string Get(string key, char type)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;
        }

        static void Set(string key, char type, string value)
        {
            Values[key] = type + value;
            // In this stub, every change is written to the file at once, unlike Unity, which keeps
            // changes in memory until Save is called or the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s = Get(key, 'i');
            return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string s = Get(key, 'f');
            return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value);
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(m_Folder);
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }
    }
}

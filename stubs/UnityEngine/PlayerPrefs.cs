// Part of the stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json in the persistent folder and
// written on each Set/Delete, so saved values survive a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every value as a string tagged with its type letter in one dictionary, which Load
    /// replaces from the JSON file and Save writes out whole. A getter returns its default when the
    /// key is missing or holds a value of another type, so GetInt on a key set with SetFloat gives
    /// the default.
    /// </summary>
    public static class PlayerPrefs
    {
        // Values are stored with a type letter: "i:12", "f:1.5", "s:text".
        static Dictionary<string, string> s_Values = new Dictionary<string, string>();

        static string FilePath { get { return EngineHost.PersistentDir != null ? Path.Combine(EngineHost.PersistentDir, "PlayerPrefs.json") : null; } }

        internal static void Load()
        {
            s_Values = new Dictionary<string, string>();
            string path = FilePath;
            if (path == null || !File.Exists(path)) return;
            try
            {
                s_Values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
            }
            catch (Exception e)
            {
                Debug.LogError("PlayerPrefs: can't read " + path + ": " + e.Message);
            }
        }

        public static void Save()
        {
            string path = FilePath;
            if (path == null) return;
            File.WriteAllText(path, JsonSerializer.Serialize(s_Values));
        }

        static void Set(string key, string value)
        {
            s_Values[key] = value;
            Save();
        }

        static string Get(string key, char kind)
        {
            return s_Values.TryGetValue(key, out string v) && v.Length >= 2 && v[0] == kind ? v.Substring(2) : null;
        }

        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + (value ?? "")); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, 'i');
            return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, 'f');
            return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (s_Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            s_Values.Clear();
            Save();
        }
    }
}

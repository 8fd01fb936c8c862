// Stand-in for Unity (UnityEngine): PlayerPrefs kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> store;

        static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string[]> Store
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string[]>();
                }
                return store;
            }
        }

        internal static void Unload() { store = null; }

        static string Get(string key, string type)
        {
            return Store.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;
        }

        static void Set(string key, string type, string value)
        {
            Store[key] = new[] { type, value };
            // Every write goes straight to disk here, unlike Unity, which writes on Save or at
            // quit.
            Save();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value); }
        public static bool HasKey(string key) { return Store.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Store.Remove(key);
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Store));
        }
    }
}

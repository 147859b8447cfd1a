// Stand-in for UnityEngine.PlayerPrefs: typed key/value settings kept in a JSON file
// (PlayerPrefs.json in Application.persistentDataPath), read on first use and written by Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value is kept with its kind, "int", "float" or "string", as the engine keeps them apart.
        static Dictionary<string, string[]> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        // Reads the file on first use, and again if the data folder was changed since.
        static Dictionary<string, string[]> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path))
                        : new Dictionary<string, string[]>();
                    loadedFrom = path;
                }
                return values;
            }
        }

        static string Get(string key, string kind)
        {
            string[] entry;
            return Values.TryGetValue(key, out entry) && entry[0] == kind ? entry[1] : null;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = new string[] { "int", value.ToString(CultureInfo.InvariantCulture) };
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = new string[] { "float", value.ToString("R", CultureInfo.InvariantCulture) };
        }

        public static void SetString(string key, string value)
        {
            Values[key] = new string[] { "string", value ?? "" };
        }

        // A key that is missing or holds another kind of value answers the default.
        public static int GetInt(string key)
        {
            string text = Get(key, "int");
            return text != null ? int.Parse(text, CultureInfo.InvariantCulture) : 0;
        }

        public static float GetFloat(string key)
        {
            string text = Get(key, "float");
            return text != null ? float.Parse(text, CultureInfo.InvariantCulture) : 0f;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        // The engine also saves when the player quits.
        internal static void SaveIfUsed()
        {
            if (values != null)
            {
                Save();
            }
        }
    }
}

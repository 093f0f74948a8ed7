// Stand-in for Unity's UnityEngine.PlayerPrefs (headless, for this game's scripts): kept in a JSON file in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, object> values;
        private static string loadedFrom;

        /// <summary>
        /// Unity keeps prefs in platform storage, such as the registry on Windows, not in a file
        /// under persistentDataPath.
        /// </summary>
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        // Read lazily; read again when persistentDataPath has been pointed elsewhere.
        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath) ReloadFromDisk();
                return values;
            }
        }

        // Forgets what is in memory and reads the file again (host restarts, tests).
        public static void ReloadFromDisk()
        {
            values = new Dictionary<string, object>();
            loadedFrom = FilePath;
            if (!File.Exists(loadedFrom)) return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(loadedFrom)))
            {
                foreach (JsonProperty entry in doc.RootElement.EnumerateObject())
                {
                    string type = entry.Value[0].GetString();
                    string text = entry.Value[1].GetString();
                    if (type == "int") values[entry.Name] = int.Parse(text, CultureInfo.InvariantCulture);
                    else if (type == "float") values[entry.Name] = float.Parse(text, CultureInfo.InvariantCulture);
                    else values[entry.Name] = text;
                }
            }
        }

        private static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            using (var stream = new MemoryStream())
            {
                using (var json = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    json.WriteStartObject();
                    foreach (KeyValuePair<string, object> entry in values)
                    {
                        json.WriteStartArray(entry.Key);
                        json.WriteStringValue(entry.Value is int ? "int" : entry.Value is float ? "float" : "string");
                        json.WriteStringValue(entry.Value is float ? ((float)entry.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
                        json.WriteEndArray();
                    }
                    json.WriteEndObject();
                }
                File.WriteAllBytes(loadedFrom, stream.ToArray());
            }
        }

        private static void Set(string key, object value)
        {
            // Each change is written to the file straight away, unlike Unity, which keeps changes
            // in memory until Save is called or the application quits.
            Values[key] = value;
            Write();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Write();
        }

        // Every change is already on disk; this writes the file again.
        public static void Save()
        {
            if (Values != null) Write();
        }
    }
}

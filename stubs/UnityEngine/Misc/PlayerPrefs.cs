// Stands in for UnityEngine.PlayerPrefs: typed key/value settings kept in <persistentDataPath>/PlayerPrefs.json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Loaded from the file on first use, written by Save() and by Flush() (the host calls it on exit).
    /// A key holds one type at a time; reading it as another type gives the default, as on a device.
    /// File: {"ints":{"key":1},"floats":{"key":0.5},"strings":{"key":"text"}}.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = Load(path);
                    loadedFrom = path;
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            Flush();
        }

        /// <summary>Host: writes the current values to the file (if they were ever loaded).</summary>
        public static void Flush()
        {
            if (values == null)
            {
                return;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    writer.WriteStartObject();
                    writer.WriteStartObject("ints");
                    foreach (KeyValuePair<string, object> pair in values)
                    {
                        if (pair.Value is int i)
                        {
                            writer.WriteNumber(pair.Key, i);
                        }
                    }
                    writer.WriteEndObject();
                    writer.WriteStartObject("floats");
                    foreach (KeyValuePair<string, object> pair in values)
                    {
                        if (pair.Value is float f)
                        {
                            writer.WritePropertyName(pair.Key);
                            writer.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture));
                        }
                    }
                    writer.WriteEndObject();
                    writer.WriteStartObject("strings");
                    foreach (KeyValuePair<string, object> pair in values)
                    {
                        if (pair.Value is string s)
                        {
                            writer.WriteString(pair.Key, s);
                        }
                    }
                    writer.WriteEndObject();
                    writer.WriteEndObject();
                }
                Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
                File.WriteAllText(loadedFrom, Encoding.UTF8.GetString(stream.ToArray()));
            }
        }

        private static Dictionary<string, object> Load(string path)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return result;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement root = document.RootElement;
                if (root.TryGetProperty("ints", out JsonElement ints))
                {
                    foreach (JsonProperty p in ints.EnumerateObject())
                    {
                        result[p.Name] = p.Value.GetInt32();
                    }
                }
                if (root.TryGetProperty("floats", out JsonElement floats))
                {
                    foreach (JsonProperty p in floats.EnumerateObject())
                    {
                        result[p.Name] = p.Value.GetSingle();
                    }
                }
                if (root.TryGetProperty("strings", out JsonElement strings))
                {
                    foreach (JsonProperty p in strings.EnumerateObject())
                    {
                        result[p.Name] = p.Value.GetString();
                    }
                }
            }
            return result;
        }
    }
}

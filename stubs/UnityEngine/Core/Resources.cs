// Stands in for UnityEngine.Resources: JSON files under RootPath (prefab descriptors and ScriptableObjects); art comes back blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string key = path + "|" + type.FullName;
            if (loaded.TryGetValue(key, out Object cached) && cached)
            {
                return cached;
            }
            Object result = null;
            string file = Path.Combine(RootPath, path + ".json");
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (File.Exists(file))
            {
                string text = File.ReadAllText(file);
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    JsonElement root = doc.RootElement;
                    if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("components", out _))
                    {
                        GameObject prefab = LoadPrefab(path, root);
                        if (type.IsAssignableFrom(typeof(GameObject)))
                        {
                            result = prefab;
                        }
                        else if (typeof(Component).IsAssignableFrom(type))
                        {
                            result = prefab.GetComponent(type);
                        }
                    }
                    else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
                    {
                        ScriptableObject so = ScriptableObject.CreateInstance(type);
                        JsonUtility.FromJsonOverwrite(text, so);
                        so.name = last;
                        result = so;
                    }
                }
            }
            else if (type == typeof(GameObject))
            {
                GameObject blank = new GameObject(last);
                blank.isAsset = true;
                result = blank;
            }
            else if (Placeholders.IsArt(type))
            {
                result = (Object)Activator.CreateInstance(type);
                result.name = last;
            }
            if (result != null)
            {
                loaded[key] = result;
            }
            return result;
        }

        static GameObject LoadPrefab(string path, JsonElement root)
        {
            string key = path + "|prefab";
            if (loaded.TryGetValue(key, out Object cached) && cached)
            {
                return (GameObject)cached;
            }
            GameObject prefab = Build(root, null);
            loaded[key] = prefab;
            return prefab;
        }

        /// <summary>Builds a GameObject asset (held outside the scene, no Awake) from a descriptor.</summary>
        static GameObject Build(JsonElement e, Transform parent)
        {
            GameObject go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject");
            go.isAsset = true;
            if (e.TryGetProperty("active", out JsonElement active))
            {
                go.activeSelfValue = active.GetBoolean();
            }
            if (e.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement ce in components.EnumerateArray())
                {
                    string typeName = ce.GetProperty("type").GetString();
                    Type t = FindType(typeName);
                    if (t == null)
                    {
                        Debug.LogError("Resources: no component type " + typeName);
                        continue;
                    }
                    Component c = go.AddComponent(t);
                    if (ce.TryGetProperty("fields", out JsonElement fields))
                    {
                        JsonUtility.FromJsonOverwrite(fields.GetRawText(), c);
                    }
                }
            }
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, go.transform);
                }
            }
            return go;
        }

        /// <summary>A full type name from any loaded assembly; nested types may be written with '.' or '+'.</summary>
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                string candidate = name;
                while (found == null)
                {
                    found = assembly.GetType(candidate);
                    int dot = candidate.LastIndexOf('.');
                    if (found != null || dot < 0)
                    {
                        break;
                    }
                    candidate = candidate.Substring(0, dot) + "+" + candidate.Substring(dot + 1);
                }
                if (found != null)
                {
                    break;
                }
            }
            types[name] = found;
            return found;
        }

        internal static void Clear()
        {
            loaded.Clear();
        }
    }
}

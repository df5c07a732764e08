// Stands in for UnityEngine.AssetBundle: a placeholder bundle that names its assets and answers blank ones.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly List<string> assetNames = new List<string>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        bool unloaded;

        AssetBundle()
        {
        }

        /// <summary>Reads a placeholder bundle, JSON {"name":"chara_1","assets":["chara_1_1", ...]}; null if text is not one.</summary>
        internal static AssetBundle FromJson(string text)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    JsonElement root = doc.RootElement;
                    if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("name", out JsonElement name) || name.ValueKind != JsonValueKind.String)
                    {
                        return null;
                    }
                    AssetBundle bundle = new AssetBundle();
                    bundle.name = name.GetString();
                    if (root.TryGetProperty("assets", out JsonElement assets) && assets.ValueKind == JsonValueKind.Array)
                    {
                        foreach (JsonElement asset in assets.EnumerateArray())
                        {
                            bundle.assetNames.Add(asset.GetString());
                        }
                    }
                    return bundle;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public string[] GetAllAssetNames()
        {
            return assetNames.ToArray();
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        /// <summary>A blank asset of the asked type (the same one each time it is asked for), named as the bundle
        /// names it (names match whatever their case, as in Unity), else as asked; null once unloaded.</summary>
        public Object LoadAsset(string name, Type type)
        {
            if (unloaded || string.IsNullOrEmpty(name))
            {
                return null;
            }
            name = assetNames.Find(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase)) ?? name;
            string key = name + "|" + type.FullName;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset)
            {
                return asset;
            }
            asset = Blank(type, name);
            if (asset != null)
            {
                loaded[key] = asset;
            }
            return asset;
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            Object[] assets = LoadAllAssets(typeof(T));
            T[] result = new T[assets.Length];
            Array.Copy(assets, result, assets.Length);
            return result;
        }

        /// <summary>One blank asset of the type for each asset the bundle names.</summary>
        public Object[] LoadAllAssets(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (string assetName in assetNames)
            {
                Object asset = LoadAsset(assetName, type);
                if (asset != null)
                {
                    result.Add(asset);
                }
            }
            return result.ToArray();
        }

        /// <summary>Frees the bundle; with true the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in loaded.Values)
                {
                    DestroyImmediate(asset);
                }
            }
            loaded.Clear();
        }

        static Object Blank(Type type, string name)
        {
            Object blank = null;
            if (type == typeof(GameObject))
            {
                GameObject go = new GameObject(name);
                go.isAsset = true;
                return go;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                blank = ScriptableObject.CreateInstance(type);
            }
            else if (Placeholders.IsArt(type))
            {
                blank = (Object)Activator.CreateInstance(type);
            }
            if (blank != null)
            {
                blank.name = name;
            }
            return blank;
        }
    }
}

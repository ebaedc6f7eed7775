// Stand-in for UnityEngine.Resources (Unity engine): loads the JSON views and data under Engine.ResourcesRoot; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        // Loaded views and data by path (loaded once, as in Unity), and art placeholders by path and type.
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        private static readonly HashSet<string> missing = new HashSet<string>();

        internal static void StandInReset()
        {
            // Assets get no messages: they are only marked destroyed, so stale references read as null.
            foreach (Object o in loaded.Values)
            {
                if (o is GameObject go)
                {
                    Mark(go);
                }
                else if (o != null)
                {
                    o.standInDestroyed = true;
                }
            }
            foreach (Object o in placeholders.Values)
            {
                o.standInDestroyed = true;
            }
            loaded.Clear();
            placeholders.Clear();
            missing.Clear();
        }

        private static void Mark(GameObject go)
        {
            foreach (Transform child in go.transform.standInChildren)
            {
                Mark(child.gameObject);
            }
            foreach (Component c in go.standInComponents)
            {
                c.standInDestroyed = true;
            }
            go.standInDestroyed = true;
        }

        internal static bool IsLoadedAsset(GameObject go)
        {
            GameObject root = go.transform.root.gameObject;
            return loaded.ContainsValue(root);
        }

        private static string Normalize(string path)
        {
            path = (path ?? string.Empty).Replace('\\', '/').Trim().Trim('/');
            return path;
        }

        // --- Load ------------------------------------------------------------------------------------------------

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
            Type type = systemTypeInstance ?? typeof(Object);
            string key = Normalize(path);
            Object asset = LoadFile(key);
            if (asset != null)
            {
                Object result = As(asset, type);
                if (result != null)
                {
                    return result;
                }
            }
            // For a path with no asset, or with an asset of another type, Unity's Load gives null.
            // This stub instead returns a blank placeholder for engine asset types. The
            // placeholder is named after the last path segment and cached per path and type, so
            // repeated loads return the same object. GameObjects, components and project types
            // still come back null.
            if (Placeholders.IsAssetType(type))
            {
                string pkey = key + "|" + type.FullName;
                if (!placeholders.TryGetValue(pkey, out Object placeholder))
                {
                    placeholder = Placeholders.Asset(type, key.Substring(key.LastIndexOf('/') + 1));
                    placeholders[pkey] = placeholder;
                }
                return placeholder;
            }
            return null;
        }

        private static Object As(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        // The prefab view at path as an asset object, or null.
        internal static GameObject LoadPrefab(string path)
        {
            return LoadFile(Normalize(path)) as GameObject;
        }

        private static Object LoadFile(string key)
        {
            if (loaded.TryGetValue(key, out Object cached))
            {
                return cached;
            }
            if (missing.Contains(key))
            {
                return null;
            }
            string file = Path.Combine(Engine.ResourcesRoot, key + ".json");
            if (!File.Exists(file))
            {
                missing.Add(key);
                return null;
            }
            JsonElement root;
            try
            {
                root = JsonDocument.Parse(File.ReadAllText(file), ViewLoader.JsonOptions).RootElement;
            }
            catch (JsonException e)
            {
                Debug.LogError("Resources: " + key + ".json is not valid JSON: " + e.Message);
                missing.Add(key);
                return null;
            }
            Type soType = ViewLoader.ScriptableObjectType(root);
            if (soType != null)
            {
                return ViewLoader.LoadScriptableObject(root, soType, key, o => loaded[key] = o);
            }
            if (root.ValueKind == JsonValueKind.Object && (root.TryGetProperty("type", out _) || root.TryGetProperty("$type", out _))
                && !root.TryGetProperty("components", out _) && !root.TryGetProperty("children", out _))
            {
                Debug.LogError("Resources: " + key + ".json names an unknown ScriptableObject type.");
                missing.Add(key);
                return null;
            }
            return ViewLoader.LoadPrefab(root, key, go => loaded[key] = go);
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        // Loads at once; the request is done (a coroutine yielding it resumes on the next frame).
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.standInAsset = Load(path, type);
            request.StandInComplete();
            return request;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        // Everything of that type in the folder and its subfolders (or the one asset at that path), in path order.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string key = Normalize(path);
            List<Object> result = new List<Object>();
            string folder = key.Length == 0 ? Engine.ResourcesRoot : Path.Combine(Engine.ResourcesRoot, key);
            if (Directory.Exists(folder))
            {
                List<string> files = new List<string>(Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    string rel = Path.GetRelativePath(Engine.ResourcesRoot, file).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - ".json".Length);
                    if (rel.StartsWith("Scenes/", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    Object o = LoadFile(rel);
                    Object asType = o != null ? As(o, systemTypeInstance) : null;
                    if (asType != null)
                    {
                        result.Add(asType);
                    }
                }
            }
            else
            {
                Object o = LoadFile(key);
                Object asType = o != null ? As(o, systemTypeInstance) : null;
                if (asType != null)
                {
                    result.Add(asType);
                }
            }
            return result.ToArray();
        }
    }
}

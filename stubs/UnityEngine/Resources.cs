// Stand-in for UnityEngine.Resources (Unity engine): a path gives the plain prefab data file src/Resources/<path>.json
// when one exists, else a blank placeholder (missing art).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static void UnloadAll() { s_Cache.Clear(); }

        internal static string PathOf(Object asset)
        {
            foreach (KeyValuePair<string, Object> pair in s_Cache) if (ReferenceEquals(pair.Value, asset)) return pair.Key;
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path.Replace('\\', '/');
            Object asset;
            if (!s_Cache.TryGetValue(key, out asset) || asset == null)
            {
                // Here a path with neither a cached asset nor a data file gives a blank
                // placeholder named after the last path segment, whereas Unity's Resources.Load
                // returns null for a missing resource.
                string file = DataLoader.FileFor(key);
                if (file != null) asset = DataLoader.Load(file, true)[0];
                else if (systemTypeInstance == typeof(Object) || typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(GameObject))
                    asset = new GameObject(Name(key), true);
                else
                {
                    asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
                    asset.name = Name(key);
                }
                s_Cache[key] = asset;
            }
            if (asset is GameObject go && !systemTypeInstance.IsInstanceOfType(go))
            {
                if (typeof(Component).IsAssignableFrom(systemTypeInstance))
                    return go.GetComponent(systemTypeInstance) ?? (DataLoader.FileFor(key) == null ? Engine.CreateComponent(go, systemTypeInstance) : null);
                Object placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
                placeholder.name = Name(key);
                return placeholder;
            }
            return asset;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load runs at once, so the request is already done when returned, unlike Unity,
            // which loads asynchronously across frames.
            return new ResourceRequest { m_Asset = Load(path, type), m_Done = true };
        }

        public static void UnloadUnusedAssets() { }
        public static void UnloadAsset(Object assetToUnload) { }

        static string Name(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }
    }
}

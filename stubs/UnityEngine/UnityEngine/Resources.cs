// Stand-in for UnityEngine.Resources, ResourceRequest and TextAsset: files under the resources root, host-registered prefabs, art placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes = new byte[0];

        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text);
        }

        public string text => new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF');

        public byte[] bytes => m_Bytes;

        internal static TextAsset FromFile(string file, string name) => new TextAsset { m_Bytes = File.ReadAllBytes(file), name = name };

        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".xml", ".json", ".txt", ".bytes", ".csv" };
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

        internal static void Reset()
        {
            foreach (Object o in s_Cache.Values) o.m_Destroyed = true;
            s_Cache.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (EngineLoop.Registered.TryGetValue(path, out Object asset))
            {
                Object match = Match(asset, type);
                if (match) return match;
            }
            if (s_Cache.TryGetValue((path, type), out Object cached) && cached) return cached;
            string name = Path.GetFileName(path);
            Object result = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = Path.Combine(EngineLoop.ResourcesRoot, path + ".json");
                if (!File.Exists(file) || type.IsAbstract) return null;
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                so.name = name;
                s_Cache[(path, type)] = so;
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                Lifecycle.Call(so, "Awake");
                Lifecycle.Call(so, "OnEnable");
                return so;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in s_TextExtensions)
                {
                    string file = Path.Combine(EngineLoop.ResourcesRoot, path + ext);
                    if (File.Exists(file))
                    {
                        result = TextAsset.FromFile(file, name);
                        break;
                    }
                }
            }
            else if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
            {
                // Any other concrete type is created empty even when no file exists at the path.
                // Unity returns null for a path with no asset.
                result = (Object)Activator.CreateInstance(type, true);
                result.name = name;
            }
            if (result) s_Cache[(path, type)] = result;
            return result;
        }

        static Object Match(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && (type.IsInterface || typeof(Component).IsAssignableFrom(type))) return go.GetComponent(type);
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            string prefix = path.TrimEnd('/');
            foreach (KeyValuePair<string, Object> kv in EngineLoop.Registered)
            {
                if ((kv.Key == prefix || kv.Key.StartsWith(prefix + "/")) && Match(kv.Value, typeof(T)) is T t && !list.Contains(t)) list.Add(t);
            }
            string dir = Path.Combine(EngineLoop.ResourcesRoot, prefix);
            if (!Directory.Exists(dir)) return list.ToArray();
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                string rel = file.Substring(EngineLoop.ResourcesRoot.Length).TrimStart('/', '\\').Replace('\\', '/');
                rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                if (Load(rel, typeof(T)) is T t && !list.Contains(t)) list.Add(t);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Loading finishes before this returns, so isDone is already true. Unity completes the
        /// request over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object =>
            new ResourceRequest { asset = Load<T>(path), isDone = true, progress = 1f };
    }
}

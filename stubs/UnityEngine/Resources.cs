// Stand-in for Unity's UnityEngine.Resources and TextAsset (headless, for this game's scripts).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }

    // Load order: an asset the host registered, a TextAsset from <output>/Resources/<path>.json|.txt|.bytes,
    // a blank placeholder for texture, material, mesh and audio clip types, else null.
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes" };
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) { registered[path] = asset; }

        // For EngineLoop.Reset: forgets registered assets and loaded files.
        internal static void Clear()
        {
            registered.Clear();
            loaded.Clear();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            Object asset;
            if (registered.TryGetValue(path, out asset) && asset != null && type.IsInstanceOfType(asset)) return asset;

            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out asset)) return asset;
            // A path with no asset gives a blank texture, material, mesh or clip here, whereas
            // Unity's Resources.Load returns null whatever the type.
            asset = LoadText(path, type) ?? Placeholder(type);
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                loaded[key] = asset;
            }
            return asset;
        }

        private static Object LoadText(string path, Type type)
        {
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (string extension in TextExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file));
            }
            return null;
        }

        private static Object Placeholder(Type type)
        {
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1);
            if (type == typeof(Material)) return new Material((Shader)null);
            if (type == typeof(Mesh)) return new Mesh();
            if (type == typeof(AudioClip)) return new AudioClip();
            return null;
        }
    }
}

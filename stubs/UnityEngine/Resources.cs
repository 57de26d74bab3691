// Stand-in for Unity's Resources and TextAsset: data files from <app folder>/Resources, registered prefabs, blank art placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        internal static void Clear() => loaded.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            var key = (path.ToLowerInvariant(), systemTypeInstance);
            if (loaded.TryGetValue(key, out var asset) && asset != null)
                return asset;
            asset = Find(path, systemTypeInstance);
            if (asset != null)
                loaded[key] = asset;
            return asset;
        }

        static Object Find(string path, Type type)
        {
            var name = path.Split('/').Last();
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                var file = type == typeof(Object) ? FindFile(path) : null;
                // A path with no registered prefab and no file gives a new empty GameObject asset
                // rather than null, which Unity returns for a missing path.
                return Engine.Template(path) ?? (file != null ? FromFile(file, typeof(TextAsset)) : Engine.BuildAsset(() => new GameObject(name)));
            }
            if (typeof(Component).IsAssignableFrom(type))
                return Engine.Template(path)?.GetComponent(type);
            if (type == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var file = FindFile(path);
                return file == null ? null : FromFile(file, type);
            }
            // Any other non-abstract type is never missing here: every path gives a blank named
            // object, where Unity returns null for a path with no asset.
            return Blank(type, name);
        }

        static Object FromFile(string file, Type type)
        {
            var text = File.ReadAllText(file);
            Object asset;
            if (type == typeof(TextAsset))
                asset = new TextAsset(text);
            else
            {
                asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(text, asset);
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        // A blank asset of an art type (Sprite, Material, Texture, AudioClip...) named after its path or field.
        internal static Object Blank(Type type, string name)
        {
            if (type.IsAbstract)
                return null;
            var blank = (Object)Serializer.New(type);
            blank.name = name;
            return blank;
        }

        // Unity's resource paths ignore case and extension.
        static string FindDirectory(string path)
        {
            var dir = Root;
            foreach (var part in path.Split('/').Where(p => p != ""))
            {
                if (!Directory.Exists(dir))
                    return null;
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (dir == null)
                    return null;
            }
            return Directory.Exists(dir) ? dir : null;
        }

        static string FindFile(string path)
        {
            int slash = path.LastIndexOf('/');
            var dir = FindDirectory(slash < 0 ? "" : path.Substring(0, slash));
            var name = path.Substring(slash + 1);
            return dir == null ? null : Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta") &&
                string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Normalize(path);
            var dir = FindDirectory(path);
            if (dir == null)
                return new T[0];
            var root = FindDirectory("");
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(root, f).Replace('\\', '/'))
                .Select(f => Load(f.Substring(0, f.Length - Path.GetExtension(f).Length), typeof(T)) as T)
                .Where(a => a != null).ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
                loaded.Remove(key);
        }
    }
}

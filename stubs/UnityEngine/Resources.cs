// Stands in for UnityEngine.Resources and TextAsset: text files from the output's Resources folder,
// prefabs from registered builders, blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }

        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // Resources.Load(path) gives the prefab that build makes (built once, kept as a template).
        public static void RegisterPrefab(string path, Func<GameObject> build) { builders[path] = build; }

        // The same for any asset, e.g. a texture of a given size.
        public static void RegisterAsset(string path, Func<Object> build) { builders[path] = build; }

        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            Object o = Registered(path);
            if (o != null && type.IsInstanceOfType(o))
                return o;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                if (file != null)
                    return Text(file);
            }
            if (type == typeof(Object) || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(TextAsset) || type.IsAbstract)
                return null;
            // A missing art asset gives a blank placeholder here, while Unity returns null for any
            // path that has no asset.
            return Placeholder(path, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] r = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
                r[i] = (T)all[i];
            return r;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            string prefix = path.TrimEnd('/') + "/";
            List<string> keys = new List<string>(builders.Keys);
            keys.Sort(string.CompareOrdinal);
            foreach (string key in keys)
                if (key == path || key.StartsWith(prefix))
                {
                    Object o = Registered(key);
                    if (o != null && systemTypeInstance.IsInstanceOfType(o))
                        list.Add(o);
                }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string dir = Path.Combine(Root, path);
                if (Directory.Exists(dir))
                {
                    string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
                    Array.Sort(files, string.CompareOrdinal);
                    foreach (string f in files)
                        list.Add(Text(f));
                }
                else
                {
                    string file = FindFile(path);
                    if (file != null)
                        list.Add(Text(file));
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// This does nothing here, while Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            // The operation is finished at once here, while Unity completes it over later frames.
            op.Finish();
            return op;
        }

        static Object Registered(string path)
        {
            Object o;
            if (cache.TryGetValue("@" + path, out o))
                return o;
            Func<Object> build;
            if (!builders.TryGetValue(path, out build))
                return null;
            o = Engine.BuildAsset(build);
            if (o is GameObject)
                Cloner.FillNulls((GameObject)o);
            cache["@" + path] = o;
            return o;
        }

        static TextAsset Text(string file)
        {
            Object o;
            if (!cache.TryGetValue(file, out o))
                cache[file] = o = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
            return (TextAsset)o;
        }

        // <Resources>/<path>.<any extension>; an exact-case match first.
        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir) || name.Length == 0)
                return null;
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, string.CompareOrdinal);
            foreach (string f in files)
                if (Path.GetFileNameWithoutExtension(f) == name)
                    return f;
            foreach (string f in files)
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                    return f;
            return null;
        }

        // A blank object of the asked art type (textures 512x512), one per path.
        static Object Placeholder(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object o;
            if (cache.TryGetValue(key, out o))
                return o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (Exception) { return null; }
            o.name = Path.GetFileName(path);
            Texture tex = o as Texture;
            if (tex != null)
            {
                tex.width = 512;
                tex.height = 512;
            }
            cache[key] = o;
            return o;
        }
    }
}

// Part of the stand-in for the Unity engine: Resources (files under the resources folder, names matched without
// regard to case), TextAsset and AssetBundle (one asset per bundle: the file content is the asset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes = new byte[0];

        public TextAsset() { }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal static TextAsset FromBytes(byte[] bytes, string name)
        {
            return new TextAsset { m_Bytes = bytes ?? new byte[0], m_Name = name ?? "" };
        }

        public byte[] bytes { get { return m_Bytes; } }

        public string text
        {
            get
            {
                byte[] b = m_Bytes;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static readonly string[] s_ViewExt = { ".prefab" };
        static readonly string[] s_TextExt = { ".txt", ".bytes", ".json", ".xml", ".csv" };
        static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg" };
        static readonly string[] s_AudioExt = { ".wav", ".mp3", ".ogg" };

        internal static void Reset() { s_Cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || EngineHost.ResourcesDir == null) return null;
            string file = FindFile(path, systemTypeInstance);
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Type type = ResolveType(ext, systemTypeInstance);
            string key = file + "|" + type.FullName;
            if (s_Cache.TryGetValue(key, out Object cached) && cached != null) return cached;
            Object asset = LoadAsset(File.ReadAllBytes(file), ext, Path.GetFileNameWithoutExtension(file), type, file);
            if (asset != null) s_Cache[key] = asset;
            return asset;
        }

        static string[] ExtensionsFor(Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return s_ViewExt;
            if (type == typeof(TextAsset)) return s_TextExt;
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite)) return s_ImageExt;
            if (type == typeof(AudioClip)) return s_AudioExt;
            return null;
        }

        static string FindFile(string path, Type type)
        {
            string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
            string dir = EngineHost.ResourcesDir;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Match(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], false);
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            string last = parts[parts.Length - 1];
            string[] exts = ExtensionsFor(type);
            List<string> candidates = new List<string>();
            foreach (string f in Directory.GetFiles(dir))
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)) continue;
                string ext = Path.GetExtension(f).ToLowerInvariant();
                if (ext == ".meta") continue;
                if (exts == null || Array.IndexOf(exts, ext) >= 0) candidates.Add(f);
            }
            if (candidates.Count == 0) return null;
            candidates.Sort(StringComparer.Ordinal);
            return candidates[0];
        }

        static string Match(string[] entries, string name, bool withoutExtension)
        {
            foreach (string e in entries)
            {
                string n = withoutExtension ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
                if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) return e;
            }
            return null;
        }

        static Type ResolveType(string ext, Type type)
        {
            if (type != typeof(Object) && type != null) return type;
            if (Array.IndexOf(s_ViewExt, ext) >= 0) return typeof(GameObject);
            if (Array.IndexOf(s_ImageExt, ext) >= 0) return typeof(Texture2D);
            if (Array.IndexOf(s_AudioExt, ext) >= 0) return typeof(AudioClip);
            return typeof(TextAsset);
        }

        // Makes the asset of the given type from the file bytes; ext picks the kind when the type is Object.
        internal static Object LoadAsset(byte[] data, string ext, string name, Type type, string source)
        {
            type = ResolveType(ext, type);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = ViewLoader.Parse(Encoding.UTF8.GetString(data), source);
                if (type == typeof(GameObject)) return go;
                return go != null ? go.GetComponent(type) : null;
            }
            if (type == typeof(TextAsset)) return TextAsset.FromBytes(data, name);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return Texture2D.FromBytes(data, name);
            if (type == typeof(Sprite))
            {
                Texture2D t = Texture2D.FromBytes(data, name);
                Sprite s = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), new Vector2(0.5f, 0.5f));
                s.m_Name = name;
                return s;
            }
            if (type == typeof(AudioClip)) return AudioClip.Named(name);
            return null;
        }

        /// <summary>
        /// Does nothing in this stub and returns a new AsyncOperation; Unity unloads assets that
        /// nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        /// <summary>
        /// This body is empty in this stub, so the asset stays in the Resources cache and later
        /// loads of the same path and type keep returning it; Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static Object[] FindObjectsOfTypeAll(Type type) { return EngineHost.FindSceneObjects(type, true).ToArray(); }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<Object> found = EngineHost.FindSceneObjects(typeof(T), true);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++) result[i] = (T)found[i];
            return result;
        }
    }

    public sealed class AssetBundle : Object
    {
        byte[] m_Data;
        readonly Dictionary<Type, Object> m_Loaded = new Dictionary<Type, Object>();

        internal static AssetBundle FromBytes(byte[] data, string name)
        {
            if (data == null) return null;
            return new AssetBundle { m_Data = data, m_Name = name ?? "" };
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return FromBytes(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
        }

        public static AssetBundle LoadFromMemory(byte[] binary) { return FromBytes(binary, ""); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            if (m_Data == null) return null;
            if (m_Loaded.TryGetValue(type, out Object cached) && cached != null) return cached;
            // The whole bundle content is the single asset, and the name argument is used only
            // when the bundle has no name of its own. Loaded assets are also cached per type
            // regardless of name. Unity instead looks the asset up by name inside the bundle and
            // gives null when none matches.
            string assetName = m_Name.Length > 0 ? m_Name : (name ?? "");
            Object asset;
            if (type == typeof(Object))
            {
                try { asset = Resources.LoadAsset(m_Data, ".prefab", assetName, typeof(GameObject), "bundle " + assetName); }
                catch (FormatException) { asset = TextAsset.FromBytes(m_Data, assetName); }
            }
            else
            {
                asset = Resources.LoadAsset(m_Data, "", assetName, type, "bundle " + assetName);
            }
            if (asset != null) m_Loaded[type] = asset;
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_Loaded.Values) DestroyImmediate(o);
            }
            m_Loaded.Clear();
            m_Data = null;
        }
    }
}

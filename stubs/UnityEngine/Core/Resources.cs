// Stand-in for the Unity engine: Resources (assets handed over by the host, else files under Assets/Resources), WWW and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Host-facing: hands an asset to Resources. A GameObject (or a component's GameObject) becomes a
        /// prefab: it leaves the scene, gets no messages, survives scene loads, and its root is set active.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go != null)
            {
                go.m_isAsset = true;
                go.transform.SetParent(null, false);
                go.SetActive(true);
                go.SyncHierarchy();
            }
            s_registered[path] = asset;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>Done on a later frame.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { m_asset = Load<T>(path) };
        }

        static Object Load(string path, Type type)
        {
            if (s_registered.TryGetValue(path, out Object asset) && asset)
            {
                GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
                if (go != null && typeof(Component).IsAssignableFrom(type))
                    return go.GetComponent(type);
                if (go != null)
                    asset = go;
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            string file = FindFile(Path.Combine(Application.dataPath, "Resources"), path);
            if (file == null)
                return null;
            if (!s_loaded.TryGetValue(file, out Object loaded) || !loaded)
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                string name = Path.GetFileNameWithoutExtension(file);
                // Only .png files (as Texture2D) and .wav files load here, and any other file
                // gives null, unlike Unity, which imports many more asset types.
                if (ext == ".png")
                    loaded = Texture2D.Decode(File.ReadAllBytes(file), name);
                else if (ext == ".wav")
                    loaded = AudioClip.FromWavFile(file);
                else
                    loaded = null;
                s_loaded[file] = loaded;
            }
            return type.IsInstanceOfType(loaded) ? loaded : null;
        }

        /// <summary>The file at path (no extension), every part matched case-insensitively.</summary>
        static string FindFile(string root, string path)
        {
            string[] parts = path.Split('/');
            string dir = root;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir))
                    return null;
                dir = Array.Find(Directory.GetDirectories(dir), d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null)
                    return null;
            }
            if (!Directory.Exists(dir))
                return null;
            string last = parts[parts.Length - 1];
            return Array.Find(Directory.GetFiles(dir), f => !f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase));
        }

        internal static void Clear()
        {
            s_registered.Clear();
            s_loaded.Clear();
        }
    }

    public sealed class AssetBundle : Object
    {
        public void Unload(bool unloadAllLoadedObjects)
        {
            m_destroyed = true;
        }
    }

    /// <summary>file:// addresses are read from disk on a later frame; there is no network.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly int m_frame = Time.frameCount;
        bool m_done;
        byte[] m_bytes;
        string m_error;

        readonly string m_url;

        public WWW(string url)
        {
            m_url = url;
        }

        public override bool keepWaiting { get { return !isDone; } }

        public bool isDone
        {
            get
            {
                if (!m_done && Time.frameCount > m_frame)
                    Fetch();
                return m_done;
            }
        }

        void Fetch()
        {
            m_done = true;
            if (!m_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                m_error = "Cannot connect to destination host (no network here): " + m_url;
                return;
            }
            string path = m_url.Substring("file://".Length);
            if (!File.Exists(path))
                path = Uri.UnescapeDataString(path);
            if (File.Exists(path))
                m_bytes = File.ReadAllBytes(path);
            else
                m_error = "Couldn't open file " + path;
        }

        public string error { get { return isDone ? m_error : null; } }
        public byte[] bytes { get { return isDone && m_bytes != null ? m_bytes : new byte[0]; } }

        /// <summary>A new texture decoded from the downloaded PNG on every access.</summary>
        public Texture2D texture
        {
            // Bytes that do not decode give null here, after a logged error, unlike Unity, which
            // returns a small placeholder texture in that case.
            get { return bytes.Length > 0 ? Texture2D.Decode(m_bytes, Path.GetFileNameWithoutExtension(m_url)) : null; }
        }

        public Texture2D textureNonReadable { get { return texture; } }

        public AssetBundle assetBundle
        {
            // Here any non-empty download gives an empty bundle named after the file, unlike
            // Unity, which gives null when the bytes are not an asset bundle.
            get { return bytes.Length > 0 ? new AssetBundle { name = Path.GetFileNameWithoutExtension(m_url) } : null; }
        }

        public void Dispose()
        {
        }
    }
}

// Stand-in for the Unity engine: Shader and Material, whose properties are kept by name (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// A name that has not been seen yet makes and keeps a new Shader here, so this stub never
        /// returns null, unlike Unity, which returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!s_shaders.TryGetValue(name, out Shader shader) || !shader)
                s_shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();
        /// <summary>The renderer whose own copy this is, if any.</summary>
        internal Renderer m_owner;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_properties = new Dictionary<string, object>(source.m_properties);
        }

        public Shader shader { get; set; }

        T Get<T>(string name, T fallback)
        {
            return m_properties.TryGetValue(name, out object v) ? (T)v : fallback;
        }

        public void SetTexture(string name, Texture value) { m_properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { m_properties[name + "_Offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_Offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_properties[name + "_Scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_Scale", Vector2.one); }
        public void SetVector(string name, Vector4 value) { m_properties[name] = value; }
    }
}

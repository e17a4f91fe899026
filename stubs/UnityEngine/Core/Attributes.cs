// Stand-in for the Unity engine: script attributes, SendMessageOptions and LayerMask (layers from ProjectSettings/TagManager.asset).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public readonly float height;

        public SpaceAttribute() : this(8f) { }
        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    /// <summary>AddComponent adds the named types first when they are missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public struct LayerMask
    {
        static string[] s_layers;

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>The `layers:` list of ProjectSettings/TagManager.asset beside the build, index = layer.</summary>
        static string[] layers
        {
            get
            {
                if (s_layers == null)
                {
                    var list = new List<string>();
                    string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
                    bool inLayers = false;
                    foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                    {
                        string t = line.Trim();
                        if (t.EndsWith(":"))
                            inLayers = t == "layers:";
                        else if (inLayers && t.StartsWith("-"))
                            list.Add(t.Substring(1).Trim());
                    }
                    s_layers = list.ToArray();
                }
                return s_layers;
            }
        }

        public static int NameToLayer(string layerName)
        {
            // With no TagManager.asset beside the build the list is empty, so every name, even
            // "Default", gives -1 here; Unity always knows its built-in layers, with "Default"
            // giving 0.
            int i = Array.IndexOf(layers, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : i;
        }
    }
}

// Stand-in for the Unity engine: textures (PNG decoding by StbImageSharp, JPEG encoding by StbImageWriteSharp) and sprites.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>The colour of the stand-in's frame, which nothing is drawn into.</summary>
        const byte k_blank = 128;

        byte[] m_rgba;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_width = width;
            m_height = height;
            // The format and mipChain arguments are ignored, so every texture here holds four
            // bytes per pixel with no mipmaps, unlike Unity, which stores the chosen format.
            m_rgba = new byte[width * height * 4];
        }

        /// <summary>Decodes a PNG (or another format StbImageSharp reads); null when the data is not an image.</summary>
        internal static Texture2D Decode(byte[] data, string name)
        {
            try
            {
                var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                var t = new Texture2D(image.Width, image.Height);
                t.m_rgba = image.Data;
                t.name = name;
                return t;
            }
            catch (Exception e)
            {
                Debug.LogError("Could not decode image " + name + ": " + e.Message);
                return null;
            }
        }

        /// <summary>Reads the stand-in's blank frame: one plain colour over the source rectangle.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = destY; y < Math.Min(m_height, destY + (int)source.height); y++)
            {
                for (int x = destX; x < Math.Min(m_width, destX + (int)source.width); x++)
                {
                    int i = (y * m_width + x) * 4;
                    m_rgba[i] = m_rgba[i + 1] = m_rgba[i + 2] = k_blank;
                    m_rgba[i + 3] = 255;
                }
            }
        }

        /// <summary>
        /// This does nothing here, since no pixels go to a GPU, unlike Unity, where it uploads the
        /// changed pixels.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(m_rgba, m_width, m_height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
                return stream.ToArray();
            }
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>In pixels from the rect's corner, as the engine reports it.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        /// <summary>False: sprites made at run time are not in an atlas.</summary>
        public bool packed { get { return false; } }
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
        {
            var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f);
            var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                bounds = new Bounds(center, size),
                name = texture != null ? texture.name : ""
            };
        }
    }
}

// Stand-in for the Unity engine: renderers, Camera and Canvas (their state only; nothing is drawn).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        static Material s_default;
        Material m_shared;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get
            {
                if (m_shared == null)
                {
                    if (!s_default)
                        s_default = new Material(Shader.Find("Sprites/Default"));
                    m_shared = s_default;
                }
                return m_shared;
            }
            set { m_shared = value; }
        }

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared.m_owner != this)
                {
                    m_shared = new Material(shared) { name = shared.name + " (Instance)", m_owner = this };
                }
                return m_shared;
            }
            set { m_shared = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// This defaults to true here, while a new Unity camera is a perspective one (false).
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.tag == "MainCamera")
                        return c;
                }
                return null;
            }
        }

        float unitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        /// <summary>Orthographic, looking down +z without rotation; z is the distance from the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Here the projection is orthographic whatever the orthographic flag says and ignores
            // the camera's rotation, unlike Unity, which goes through the camera's full projection
            // and also handles perspective cameras.
            Vector3 cam = transform.position;
            return new Vector3(cam.x + (position.x - Screen.width / 2f) * unitsPerPixel, cam.y + (position.y - Screen.height / 2f) * unitsPerPixel, cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3((position.x - cam.x) / unitsPerPixel + Screen.width / 2f, (position.y - cam.y) / unitsPerPixel + Screen.height / 2f, position.z - cam.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public float planeDistance { get; set; } = 100f;
    }
}

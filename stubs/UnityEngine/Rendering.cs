// Stand-in for the Unity engine (not Unity's code): renderers, materials, sprites, textures, meshes.
// Also the canvas, cursor and quality settings. Nothing is drawn; values are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's bounds enclose the rotated sprite around the sprite's own centre. This stub ignores
    /// rotation, centres the box on the object's position and gives it no depth.
    /// </summary>
    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }

        // The renderer's own material, made on first use.
        public Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material();
                }
                return _material;
            }
            set { _material = value; }
        }

        // World box: centred on the object, the drawn size times the object's scale.
        public Bounds bounds
        {
            get
            {
                Vector2 s = LocalSize();
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position,
                    new Vector3(s.x * Math.Abs(scale.x), s.y * Math.Abs(scale.y), 0f));
            }
        }

        internal virtual Vector2 LocalSize()
        {
            return new Vector2(1f, 1f);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Vector2 LocalSize()
        {
            return sprite != null ? sprite.size : new Vector2(1f, 1f);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material()
        {
        }

        public Material(string name)
        {
            this.name = name;
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float v;
            return _floats.TryGetValue(name, out v) ? v : 0f;
        }
    }

    public class Sprite : Object
    {
        // World size of the sprite at scale 1.
        internal Vector2 size;

        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        protected int _width;
        protected int _height;

        public int width { get { return _width; } }
        public int height { get { return _height; } }
        public TextureWrapMode wrapMode { get; set; }
    }

    // Keeps its pixels (row by row from the bottom), so what the scripts paint can be read back.
    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height)
        {
            _width = width;
            _height = height;
            _pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != _pixels.Length)
            {
                throw new ArgumentException("SetPixels needs " + _pixels.Length + " colours, got " + colors.Length);
            }
            Array.Copy(colors, _pixels, colors.Length);
        }

        public Color[] GetPixels()
        {
            return (Color[])_pixels.Clone();
        }

        /// <summary>
        /// This does nothing here, whereas Unity uploads the pixels to the GPU; here GetPixels
        /// reads back what SetPixels wrote whether or not Apply is called.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];

        /// <summary>
        /// This is empty in this stub, whereas Unity computes the normals from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }
    }

    public class Canvas : Behaviour
    {
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        // Host: the texture last set (null for the system cursor); kept, never drawn.
        public static Texture2D texture { get; private set; }

        /// <summary>
        /// The hotspot and the mode are ignored here, whereas Unity places the cursor by the
        /// hotspot.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }
}

// Stand-in for Unity's UnityEngine rendering types: renderers, meshes, materials, textures, sprites, Canvas, TextMesh, QualitySettings. They keep their state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }

    public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }

    public enum ShadowProjection { CloseFit = 0, StableFit = 1 }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public void SetTextureScale(string name, Vector2 value) => scales[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out var v) ? v : new Vector2(1f, 1f);
    }

    public class Renderer : Component
    {
        Material shared;
        Material instance;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => shared;
            set => shared = value;
        }

        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (shared != null && !ReferenceEquals(shared, instance))
                {
                    instance = new Material(shared) { name = shared.name + " (Instance)" };
                    shared = instance;
                }
                return shared;
            }
            set => shared = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
        }

        // The mesh of a primitive: Unity's unit cube has 24 vertices (4 a face); other shapes stay empty.
        internal static Mesh Primitive(PrimitiveType type)
        {
            var mesh = new Mesh { name = type.ToString() };
            if (type != PrimitiveType.Cube)
                return mesh;
            var vertices = new List<Vector3>();
            for (int axis = 0; axis < 3; axis++)
            {
                for (int side = -1; side <= 1; side += 2)
                {
                    for (int corner = 0; corner < 4; corner++)
                    {
                        float u = (corner & 1) == 0 ? -0.5f : 0.5f, v = (corner & 2) == 0 ? -0.5f : 0.5f, w = side * 0.5f;
                        vertices.Add(axis == 0 ? new Vector3(w, u, v) : axis == 1 ? new Vector3(u, w, v) : new Vector3(u, v, w));
                    }
                }
            }
            mesh.m_Vertices = vertices.ToArray();
            return mesh;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        // As in Unity, a filter without a mesh gets a new empty one when asked.
        public Mesh mesh
        {
            get => sharedMesh ?? (sharedMesh = new Mesh { name = "" });
            set => sharedMesh = value;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y) => pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;

        int Index(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);

        // Nothing is rendered, so there is nothing to read back.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public class Canvas : Behaviour
    {
        public float referencePixelsPerUnit { get; set; } = 100f;
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public static class QualitySettings
    {
        static readonly string[] levels = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int level;

        public static ShadowQuality shadows { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
        public static ShadowProjection shadowProjection { get; set; }
        public static float shadowDistance { get; set; }

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Mathf.Clamp(index, 0, levels.Length - 1);
        }

        internal static void Reset()
        {
            level = 2;
            shadows = ShadowQuality.All;
            shadowResolution = ShadowResolution.Medium;
            shadowProjection = ShadowProjection.StableFit;
            shadowDistance = 40f;
        }

        static QualitySettings() => Reset();
    }
}

// Stand-in for Unity's UnityEngine rendering types: renderers, meshes, materials, textures, sprites, Canvas, TextMesh, QualitySettings. They keep their state; nothing is drawn.
namespace UnityEngine
{
    public enum PrimitiveType { Cube = 3 }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }

    public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }

    public enum ShadowProjection { CloseFit = 0, StableFit = 1 }

    public class Material : Object
    {
        /// <summary>
        /// Both setters ignore their arguments, while Unity's Material stores the texture offset
        /// and scale.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 value) { }
        public void SetTextureScale(string name, Vector2 value) { }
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
                    instance = new Material { name = shared.name + " (Instance)" };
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

        int[] m_Triangles = new int[0];

        public int[] triangles
        {
            get => (int[])m_Triangles.Clone();
            set => m_Triangles = value == null ? new int[0] : (int[])value.Clone();
        }

        Vector2[] m_Uv = new Vector2[0];

        public Vector2[] uv
        {
            get => (Vector2[])m_Uv.Clone();
            set => m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone();
        }

        /// <summary>
        /// Empty here, while Unity computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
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
        public int width { get; set; }
        public int height { get; set; }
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

        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge pixel, while Unity repeats or
        /// clamps them according to the texture's wrap mode.
        /// </summary>
        int Index(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);

        // Nothing is rendered, so there is nothing to read back.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The texture, rect and pivot are ignored and an empty sprite is returned, while Unity
        /// builds the sprite from that texture region.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Canvas : Behaviour
    {
        /// <summary>
        /// Fixed at 100 and read-only here, while Unity's value defaults to 100 but can be set.
        /// </summary>
        public float referencePixelsPerUnit { get; } = 100f;
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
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

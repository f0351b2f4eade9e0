// Stand-in for the Unity engine's rendering and animation (UnityEngine, UnityEngine.Rendering):
// cameras, lights, renderers, materials, meshes, textures, sprites, render and quality settings,
// the Animator and text assets. There is no renderer: these are holders that keep what they are
// given (the Animator takes its calls and keeps nothing), and only mesh combining and the
// camera's aspect are worked out from their inputs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        public float[] layerCullDistances = new float[32];

        // the enabled camera tagged "MainCamera"
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public float aspect
        {
            get
            {
                if (targetTexture != null) return (float)targetTexture.width / targetTexture.height;
                return Screen.width * rect.width / (Screen.height * rect.height);
            }
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        private Material instance;

        // like Unity, the first read gives this renderer its own copy of the shared material
        public Material material
        {
            get
            {
                if (instance == null)
                {
                    // The copy keeps the source's name unchanged, unlike Unity, which appends "
                    // (Instance)" to the name of the material it makes.
                    instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    sharedMaterial = instance;
                }
                return instance;
            }
            set { instance = value; sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Bounds localBounds;
        public bool updateWhenOffscreen;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        // merges the meshes into this one, each moved by its matrix
        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> v = new List<Vector3>();
            List<int> t = new List<int>();
            foreach (CombineInstance c in combine)
            {
                if (c.mesh == null) continue;
                int offset = v.Count;
                // Only positions and triangle indices are merged here; Unity's CombineMeshes also
                // carries normals, UVs, colours and other vertex data, which this stub drops.
                v.AddRange(c.mesh.vertices.Select(p => c.transform.MultiplyPoint3x4(p)));
                t.AddRange(c.mesh.triangles.Select(i => i + offset));
            }
            vertices = v.ToArray();
            triangles = t.ToArray();
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        private T Get<T>(string name, T fallback) { object v; return properties.TryGetValue(name, out v) ? (T)v : fallback; }
        public void SetColor(string name, Color value) { properties[name] = value; }
        // a colour never set reads as the usual shader default, white
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public class Texture : Object
    {
        public int width;
        public int height;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> pool = new List<RenderTexture>();
        public int depth;
        public RenderTextureFormat format;
        public bool generateMips;
        public int antiAliasing = 1;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        // nothing to allocate without a device
        public bool Create() { return true; }

        // a released temporary of the same size is handed out again
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            // A pooled texture is matched only on size and depth and waits in the pool
            // indefinitely, whereas Unity also matches format and frees temporaries left unused
            // for a few frames.
            RenderTexture r = pool.FirstOrDefault(p => p.width == width && p.height == height && p.depth == depthBuffer);
            if (r == null) return new RenderTexture(width, height, depthBuffer);
            pool.Remove(r);
            return r;
        }
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !pool.Contains(temp)) pool.Add(temp); }
    }

    public static class Graphics
    {
        // no pixels here: a blit draws nothing
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot argument is ignored, so this sprite has no pivot, unlike Unity's, which keeps
        /// it as its pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class RenderSettings
    {
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity = 0.01f;
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float ambientIntensity = 1f;
    }

    public static class QualitySettings
    {
        private static int level;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Both bodies are empty, so nothing changes, unlike Unity, where SetBool sets an animator
        /// parameter and Play moves to the named state.
        /// </summary>
        public void SetBool(string name, bool value) { }
        public void Play(string stateName) { }
    }
}

namespace UnityEngine.Rendering
{
    // the code only names this namespace in a using line; a namespace needs a type to exist
    internal enum Unused { }
}

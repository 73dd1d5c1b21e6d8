// Stand-in for part of Unity's scripting API: rendering (Camera, Renderer, Material, Shader, Light, TextMesh, textures, Gizmos); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
}

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode { Depth = 1 }

    public class Camera : Behaviour
    {
        const float FieldOfView = 60f;
        public DepthTextureMode depthTextureMode { get; set; }

        public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        /// <summary>
        /// Unity projects with the camera's own field of view and projection mode. This stub always
        /// uses a fixed 60 degree vertical field of view and perspective projection, and it scales
        /// by the screen's aspect.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = position.z * (float)Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * Screen.width / Screen.height;
            float x = (2f * position.x / Screen.width - 1f) * halfW, y = (2f * position.y / Screen.height - 1f) * halfH;
            return transform.position + transform.right * x + transform.up * y + transform.forward * position.z;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        Shader() { }
        /// <summary>
        /// Unity's Shader.Find returns null for a name it cannot find. This stub never returns
        /// null: it makes and caches a shader for any name.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out Shader s) || s == null) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object
    {
        protected Texture() { }
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void Apply() { } // nothing is uploaded: the pixels stay readable here
        /// <summary>
        /// Unity clamps or repeats out-of-range coordinates according to the texture's wrap mode.
        /// Here they index the array directly, so coordinates outside the texture throw or read the
        /// wrong pixel.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        readonly Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.floats) floats[p.Key] = p.Value;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
        }

        public Texture mainTexture
        {
            get { return textures.TryGetValue("_MainTex", out Texture t) ? t : null; }
            set { textures["_MainTex"] = value; }
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color v) ? v : default(Color); }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        [NonSerialized] bool[] owned = new bool[0];

        public bool enabled { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; Own(0, false); }
        }

        public Material material
        {
            get { return shared.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { for (int i = 0; i < shared.Length; i++) Instance(i); return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); owned = new bool[shared.Length]; }
        }

        void Own(int i, bool value)
        {
            if (owned == null || owned.Length != shared.Length) Array.Resize(ref owned, shared.Length);
            owned[i] = value;
        }

        Material Instance(int i)
        {
            if (owned == null || owned.Length != shared.Length) Array.Resize(ref owned, shared.Length);
            if (!owned[i] && shared[i] != null)
            {
                shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                owned[i] = true;
            }
            return shared[i];
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component { }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

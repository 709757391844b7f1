// Stand-in for the Unity engine's rendering and particles (renderers, materials, shaders, meshes,
// textures, cameras, lights, GL/Graphics/GUI, ParticleSystem): they hold their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        internal Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;

        /// <summary>
        /// Unity's material and materials give this renderer its own copies; here they return the
        /// same Material objects as the shared ones, so a change through one shows through the
        /// other.
        /// </summary>
        public Material material { get { return Materials()[0]; } }
        public Material sharedMaterial { get { return Materials()[0]; } }
        // The host sets them as the prefab would.
        public Material[] materials { get { return (Material[])Materials().Clone(); } set { mats = (Material[])value.Clone(); } }
        public Material[] sharedMaterials { get { return (Material[])Materials().Clone(); } set { mats = (Material[])value.Clone(); } }

        // A renderer that was given no material gets a blank one when first asked.
        Material[] Materials()
        {
            if (mats.Length == 0)
            {
                mats = new[] { new Material((Shader)null) };
            }
            return mats;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        internal Mesh meshAsset;

        public Mesh sharedMesh { get { return meshAsset ?? (meshAsset = new Mesh()); } }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh
        {
            set { }
        }
    }

    public class MeshFilter : Component
    {
        internal Mesh meshAsset;

        public Mesh mesh { get { return meshAsset ?? (meshAsset = new Mesh()); } }
    }

    public class Mesh : Object
    {
        internal Bounds meshBounds;

        // The host sets it as the mesh asset would.
        public Bounds bounds { get { return meshBounds; } set { meshBounds = value; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();

        /// <summary>
        /// The shader is dropped, whereas Unity's Material keeps the shader it was made with.
        /// </summary>
        public Material(Shader shader)
        {
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Vector2 mainTextureScale
        {
            set { SetTextureScale("_MainTex", value); }
        }

        public int renderQueue { get; set; } = -1;

        // A colour never set reads white.
        public Color GetColor(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) && value is Color ? (Color)value : Color.white;
        }

        public void SetColor(string name, Color value) { properties[name] = value; }

        public float GetFloat(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) && value is float ? (float)value : 0f;
        }

        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST.offset"] = value; }
        public void SetTextureScale(string name, Vector2 value) { properties[name + "_ST.scale"] = value; }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }

        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public class Shader : Object
    {
        // A blank shader under that name.
        public static Shader Find(string name)
        {
            // Unity returns null for a name it has no shader for; this stub never returns null.
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Texture : Object
    {
        internal int w;
        internal int h;

        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        R8 = 16
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depthBuffer and format are ignored, and ReleaseTemporary does nothing, unlike Unity,
        /// which pools and frees these textures.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            RenderTexture rt = new RenderTexture();
            rt.w = width;
            rt.h = height;
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }
    }

    public static class GL
    {
        public const int QUADS = 7;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void LoadOrtho() { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        // The first enabled camera tagged "MainCamera" among the running objects.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.tag == "MainCamera" && go.IsRunning)
                    {
                        foreach (Component c in go.components)
                        {
                            Camera cam = c as Camera;
                            if (cam != null && cam.enabled)
                            {
                                return cam;
                            }
                        }
                    }
                }
                return null;
            }
        }

        // A camera that draws nothing: one screen pixel is one world unit from the camera's position.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + position;
        }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Material skybox { get; set; }
    }

    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1
    }

    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280, unlike Unity, which reports the current screen width.
        /// </summary>
        public static int width { get { return 1280; } }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return value;
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return value;
        }
    }

    public class ParticleSystem : Component
    {
        internal MinMaxCurve startSize = 1f;
        internal MinMaxCurve startSpeed = 5f;
        internal MinMaxCurve startLifetime = 5f;
        internal bool emissionEnabled = true;
        internal MinMaxCurve rateOverTime = 10f;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(); } }

        public struct MinMaxCurve
        {
            float max;

            public float constant { get { return max; } }
            public float constantMax { get { return max; } }

            public static implicit operator MinMaxCurve(float constant)
            {
                MinMaxCurve c;
                c.max = constant;
                return c;
            }
        }

        // The modules are views on their particle system: setting through a copy changes the system.
        public struct MainModule
        {
            readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public MinMaxCurve startSize { set { ps.startSize = value; } }

            public float startSizeMultiplier
            {
                get { return ps.startSize.constant; }
                set { ps.startSize = value; }
            }

            public float startSpeedMultiplier
            {
                get { return ps.startSpeed.constant; }
                set { ps.startSpeed = value; }
            }

            public float startLifetimeMultiplier { get { return ps.startLifetime.constant; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;

            internal EmissionModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public bool enabled
            {
                get { return ps.emissionEnabled; }
                set { ps.emissionEnabled = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return ps.rateOverTime; }
                set { ps.rateOverTime = value; }
            }

            public float rateOverTimeMultiplier { set { ps.rateOverTime = value; } }
        }

        public struct ShapeModule
        {
            /// <summary>
            /// Both setters ignore their value, while Unity's shape module uses them to place
            /// particles.
            /// </summary>
            public Mesh mesh { set { } }
            public float angle { set { } }
        }
    }
}

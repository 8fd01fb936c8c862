// Stand-in for Unity (UnityEngine): renderers, materials and textures keep their state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Shader shader { get; set; }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Renderer : Component
    {
        Material own;
        bool instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // First read gives this renderer its own copy, as Unity does; a set material is used as it is.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    own = own == null ? new Material((Shader)null) : new Material(own);
                    instanced = true;
                }
                return own;
            }
            set
            {
                own = value;
                instanced = true;
            }
        }

        // No mesh data: a unit cube scaled by the transform.
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public enum ColorSpace
    {
        Gamma = 0,
        Linear = 1
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        /// <summary>
        /// Always Gamma here, unlike Unity, which reports the project's color space setting.
        /// </summary>
        public static ColorSpace activeColorSpace { get { return ColorSpace.Gamma; } }
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is copied here, unlike Unity, which draws source into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}

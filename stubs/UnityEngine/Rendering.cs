// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer, Material, Shader, Mesh, MeshFilter, Light, Camera and RenderSettings (headless, for this game's scripts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        // Every shader name is known headless; one Shader object per name.
        public static Shader Find(string name)
        {
            // A name with no such shader still gives a Shader here, unlike Unity's Shader.Find,
            // which returns null.
            Shader shader;
            if (!shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        private Material shared;
        private Material instance;

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; instance = null; }
        }

        // Like Unity: the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (instance == null && shared != null)
                {
                    instance = new Material(shared);
                    instance.name = shared.name + " (Instance)";
                    shared = instance;
                }
                return instance;
            }
            set { shared = value; instance = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        private List<Color32> colorList = new List<Color32>();

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Color32[] colors32 { get { return colorList.ToArray(); } }

        public void SetColors(List<Color32> inColors) { colorList = new List<Color32>(inColors); }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Reading mesh returns sharedMesh itself, unlike Unity, which first gives the filter its
        /// own copy of the shared mesh and returns that.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // Nothing is drawn headless: the target is cleared to the background colour.
        public void Render()
        {
            if (targetTexture != null) targetTexture.Fill(backgroundColor);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            Vector3 local = new Vector3(nx * halfHeight * aspect, ny * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}

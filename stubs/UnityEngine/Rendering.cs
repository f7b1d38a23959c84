// Stand-in for the Unity engine's rendering, which draws nothing: renderers, materials that keep
// their textures, floats and colours, blank textures, sprites and meshes, the camera, projectors and
// particle systems. Renderer.isVisible tells whether the object lies in the main camera's
// orthographic view box.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader, unlike Unity, where a name that matches no shader gives
        /// null.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader) { name = shader.name; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string property, Texture texture) { textures[property] = texture; }
        public Texture GetTexture(string property) => textures.TryGetValue(property, out Texture t) ? t : null;
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) => floats.TryGetValue(property, out float f) ? f : 0f;
        public void SetColor(string property, Color value) { colors[property] = value; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        public bool Resize(int width, int height) { this.width = width; this.height = height; return true; }

        /// <summary>Reads from the screen, which this stand-in leaves blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] shared = new Material[0];

        public Material[] materials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { SetFirst(value); } }
        /// <summary>
        /// Reading material returns the shared material itself, unlike Unity, where reading it
        /// gives this renderer its own copy.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { SetFirst(value); } }

        void SetFirst(Material m)
        {
            if (shared.Length == 0) shared = new Material[1];
            shared[0] = m;
        }

        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (!enabled || !gameObject.activeInHierarchy || cam == null) return false;
                Vector3 p = Quaternion.Inverse(cam.transform.rotation) * (transform.position - cam.transform.position);
                return p.z >= 0 && Mathf.Abs(p.y) <= cam.orthographicSize && Mathf.Abs(p.x) <= cam.orthographicSize * cam.aspect;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go && go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
    }

    public class Projector : Behaviour
    {
        public float orthographicSize;
    }

    public class Animator : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Color32 startColor;
        }

        public Color startColor = Color.white;
        public float startSpeed = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>Nothing is simulated, so no particle is ever alive.</summary>
        public int particleCount => 0;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
    }
}

// Stand-in for the engine's rendering types: renderers, materials, shaders, textures, cameras,
// GUI layer/texture, particles, render settings, immediate GUI and gizmos. Nothing is drawn: each
// keeps the values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool _enabled = true;
        Material _shared;
        bool _instanced;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        // The first get makes a copy of the shared material that belongs to this renderer.
        public Material material
        {
            get
            {
                if (!_instanced && !(_shared is null))
                {
                    _shared = new Material(_shared);
                    _shared.name = _shared.name + " (Instance)";
                    _instanced = true;
                }
                return _shared;
            }
            set
            {
                _shared = value;
                _instanced = true;
            }
        }

        public Material sharedMaterial
        {
            get { return _shared; }
            set
            {
                _shared = value;
                _instanced = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        const string ColorProperty = "_Color";
        const string MainTextureProperty = "_MainTex";

        Shader _shader;
        Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            _shader = shader;
        }

        public Material(Material source)
        {
            _name = source._name;
            _shader = source._shader;
            _colors = new Dictionary<string, Color>(source._colors);
            _textures = new Dictionary<string, Texture>(source._textures);
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            _floats = new Dictionary<string, float>(source._floats);
            mainTextureOffset = source.mainTextureOffset;
        }

        internal Material()
        {
        }

        internal override Object CloneAsset()
        {
            Material copy = new Material(this);
            copy._name = _name + "(Clone)";
            return copy;
        }

        public Color color
        {
            get { return _colors.TryGetValue(ColorProperty, out Color c) ? c : Color.white; }
            set { _colors[ColorProperty] = value; }
        }

        public Texture mainTexture
        {
            get { return GetTexture(MainTextureProperty); }
            set { SetTexture(MainTextureProperty, value); }
        }

        public Vector2 mainTextureOffset { get; set; }

        // Every property exists on the stand-in's shaders.
        public bool HasProperty(string propertyName)
        {
            // Unity answers false for a name that the material's shader does not declare.
            return true;
        }

        public Texture GetTexture(string propertyName)
        {
            return _textures.TryGetValue(propertyName, out Texture t) ? t : null;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            _textures[propertyName] = texture;
        }

        public void SetColor(string propertyName, Color color)
        {
            _colors[propertyName] = color;
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            _vectors[propertyName] = vector;
        }

        public void SetFloat(string propertyName, float value)
        {
            _floats[propertyName] = value;
        }

        public Vector4 GetVector(string propertyName)
        {
            return _vectors.TryGetValue(propertyName, out Vector4 v) ? v : default(Vector4);
        }

        public float GetFloat(string propertyName)
        {
            return _floats.TryGetValue(propertyName, out float f) ? f : 0f;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        Shader()
        {
        }

        // Every shader name is found.
        public static Shader Find(string name)
        {
            // Unity returns null when no shader has the name. Here a new empty shader is made and
            // kept under that name instead.
            lock (s_shaders)
            {
                if (!s_shaders.TryGetValue(name, out Shader shader) || shader._destroyed)
                {
                    shader = new Shader();
                    shader._name = name;
                    s_shaders[name] = shader;
                }
                return shader;
            }
        }
    }

    public class Texture : Object
    {
        internal int _width;
        internal int _height;

        public int width
        {
            get { return _width; }
        }

        public int height
        {
            get { return _height; }
        }
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;

        public Texture2D(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= _width || y >= _height)
            {
                return;
            }
            if (_pixels == null)
            {
                _pixels = new Color[_width * _height];
            }
            _pixels[y * _width + x] = color;
        }

        public void Apply()
        {
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; }
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // Nothing is projected: the point comes back unchanged.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Unity maps the screen point through the camera's projection into world space.
            return position;
        }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.s_sceneObjects)
                {
                    if (go._destroyed || !go.activeInHierarchy || go.tag != "MainCamera")
                    {
                        continue;
                    }
                    foreach (Component c in go._components)
                    {
                        if (c is Camera camera && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }
    }

    public class GUILayer : Behaviour
    {
    }

    public class GUITexture : Behaviour
    {
        public Texture texture { get; set; }
        public Rect pixelInset { get; set; }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static float fogDensity { get; set; }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}

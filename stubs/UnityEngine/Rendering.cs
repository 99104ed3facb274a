// Stand-in for the Unity engine's rendering, audio and physics objects (UnityEngine.dll): plain
// objects that record what they are given; nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        /// <summary>
        /// Always returns a new Shader with the given name, unlike Unity, which gives null for a
        /// name it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public partial class Texture2D : Texture
    {
        /// <summary>
        /// Here format stays at the enum's zero value, which names no TextureFormat, unlike Unity,
        /// where this constructor gives RGBA32.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        public byte[] RawData { get; private set; }

        public void LoadRawTextureData(byte[] data)
        {
            RawData = data;
        }

        /// <summary>
        /// Does nothing here, while Unity uploads the pending pixel changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        Default = 7
    }

    public enum RenderTextureReadWrite
    {
        Default,
        Linear,
        sRGB
    }

    public partial class RenderTexture : Texture
    {
        /// <summary>
        /// readWrite is ignored here, while Unity applies the given color space.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public int depth { get; private set; }

        public RenderTextureFormat format { get; private set; }

        public bool IsCreated { get; private set; }

        public bool Create()
        {
            IsCreated = true;
            return true;
        }

        public void Release()
        {
            IsCreated = false;
        }
    }

    /// <summary>
    /// Records the shader, textures and values it is given.
    /// </summary>
    public partial class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        private T Get<T>(string name)
        {
            object v;
            return _values.TryGetValue(name, out v) && v is T t ? t : default(T);
        }

        public void SetColor(string name, Color value) { _values[name] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public void SetFloat(string name, float value) { _values[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetVector(string name, Vector4 value) { _values[name] = value; }
        public void SetTexture(string name, Texture value) { _values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name); }
    }

    public partial struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public partial class Renderer : Component
    {
        private Material _material;

        public Material material
        {
            // When none is set, creates a Material with no shader and keeps returning that same
            // object, unlike Unity, which gives each renderer its own copy of its shared material.
            get { return _material ?? (_material = new Material(null)); }
            set { _material = value; }
        }

    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public partial class Collider : Component
    {
    }

    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public partial struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public partial struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public int triangleIndex { get; set; }
    }

    public static partial class Physics
    {
        /// <summary>
        /// Casts the ray against the triangles of every MeshCollider (in world space through its
        /// transform's position and scale) and reports the nearest hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = float.MaxValue;
            foreach (Object o in Object.FindObjectsOfType(typeof(MeshCollider)))
            {
                MeshCollider c = (MeshCollider)o;
                if (c.sharedMesh == null || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3[] v = c.sharedMesh.vertices;
                int[] tri = c.sharedMesh.triangles;
                for (int i = 0; i + 2 < tri.Length; i += 3)
                {
                    float d;
                    if (Intersect(ray, c.transform.TransformPoint(v[tri[i]]), c.transform.TransformPoint(v[tri[i + 1]]), c.transform.TransformPoint(v[tri[i + 2]]), out d) && d < best && d <= maxDistance)
                    {
                        best = d;
                        hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * d, triangleIndex = i / 3 };
                    }
                }
            }
            return best < float.MaxValue;
        }

        private static bool Intersect(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float distance)
        {
            distance = 0f;
            Vector3 e1 = b - a;
            Vector3 e2 = c - a;
            Vector3 p = Vector3.Cross(ray.direction, e2);
            float det = Vector3.Dot(e1, p);
            // Only the size of det is tested, so back faces are hit as well as front faces, unlike
            // Unity, which by default ignores mesh back faces.
            if (Math.Abs(det) < 1E-8f)
            {
                return false;
            }
            Vector3 t = ray.origin - a;
            float u = Vector3.Dot(t, p) / det;
            Vector3 q = Vector3.Cross(t, e1);
            float w = Vector3.Dot(ray.direction, q) / det;
            distance = Vector3.Dot(e2, q) / det;
            return u >= 0f && w >= 0f && u + w <= 1f && distance >= 0f;
        }
    }

    public partial class Camera : Behaviour
    {
        private static Camera _main;

        public static Camera main
        {
            // Caches the first Camera found, unlike Unity, which looks for a camera tagged
            // MainCamera.
            get { return _main != null ? _main : (_main = Object.FindObjectOfType<Camera>()); }
        }

        public float orthographicSize { get; set; } = 5f;

        public bool orthographic { get; set; } = true;

        /// <summary>
        /// An orthographic camera looking down +z from its position: a screen point maps onto the
        /// view rectangle of height 2 * orthographicSize.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            Vector3 origin = transform.position + new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, 0f);
            return new Ray(origin, Vector3.forward);
        }
    }

    public partial class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>
    /// Records the clip and the calls it is given, and prints each play.
    /// </summary>
    public partial class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[Audio] Play " + (clip != null ? clip.name : "(no clip)") + (loop ? " loop" : ""));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            isPlaying = true;
            Console.WriteLine("[Audio] PlayOneShot " + (oneShot != null ? oneShot.name : "(no clip)"));
        }

        public void Pause()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Sounds never end on their own here, so a stop is printed whenever one was playing.
        /// </summary>
        public void Stop()
        {
            if (isPlaying)
            {
                Console.WriteLine("[Audio] Stop " + gameObject.name);
            }
            isPlaying = false;
        }
    }

    public partial struct LayerMask
    {
        private static readonly List<string> _names = new List<string> { "Default" };

        /// <summary>
        /// An unknown name is added and gets the next index, unlike Unity, which returns -1 for an
        /// undefined layer name.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int index = _names.IndexOf(layerName);
            if (index < 0)
            {
                _names.Add(layerName);
                index = _names.Count - 1;
            }
            return index;
        }
    }
}

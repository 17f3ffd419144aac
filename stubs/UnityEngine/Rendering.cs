// Stand-in for Unity's rendering, sound and camera parts. Nothing is drawn or heard: they keep
// their state (colours, intensity, play state for the clip's length), the camera is a pinhole on
// a fixed screen, and a screenshot is a blank texture that encodes to a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each type only stores what is set on it, for later reads. Texture2D alone does real work: it
    /// packs its pixel array into PNG chunks, each followed by its CRC, with the rows compressed by
    /// zlib.
    /// </summary>
    public class Shader : Object
    {
        public static int PropertyToID(string name) => name.GetHashCode();
        /// <summary>
        /// Any name yields a new shader here, whereas Unity's Shader.Find returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader { get; set; } = new Shader { name = "Standard" };
        public Color color { get; set; } = Color.white;
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; color = source.color;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
        }
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0f;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height)
        {
            this.width = width; this.height = height;
            pixels = Enumerable.Repeat(Color.black, width * height).ToArray();
        }

        /// <summary>An 8-bit RGBA PNG of the pixels, rows from the top.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    foreach (var ch in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Mathf.Clamp01(ch) * 255));
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteBE(header, (uint)width); WriteBE(header, (uint)height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteBE(s, (uint)data.Length);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            WriteBE(s, ~crc);
        }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public class AudioClip : Object
    {
        /// <summary>Placeholder clips last one second.</summary>
        public float length => 1f;
    }

    public class AudioSource : Behaviour
    {
        float startTime = -1;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public void Play() => startTime = Time.time;
        public void Stop() => startTime = -1;
        public bool isPlaying => clip != null && startTime >= 0 && (loop || Time.time - startTime < clip.length);
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        public void SetTexture(int nameID, Texture value) => textures[nameID] = value;
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool[] owned = new bool[0];
        internal MaterialPropertyBlock block;
        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get => shared.FirstOrDefault(); set => materials = new[] { value }; }

        /// <summary>As in Unity, reading gives this renderer its own copies of the materials.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                    if (!owned[i] && shared[i] != null) { shared[i] = new Material(shared[i]); owned[i] = true; }
                return shared.ToArray();
            }
            set { shared = value.ToArray(); owned = new bool[shared.Length]; }
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set { materials = new[] { value }; owned[0] = true; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => block = properties;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public bool flipX { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// isPlaying stays true after Play until Stop is called, whereas in Unity a non-looping
        /// system stops playing once its particles are done.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.tag == "MainCamera" && c.enabled);
        float TanHalf => (float)Math.Tan(fieldOfView * Math.PI / 360.0);
        float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (2f * pos.x / Screen.width - 1f) * TanHalf * Aspect;
            float y = (2f * pos.y / Screen.height - 1f) * TanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z == 0 ? 1e-5f : local.z;
            return new Vector3(
                (local.x / (z * TanHalf * Aspect) + 1f) * 0.5f * Screen.width,
                (local.y / (z * TanHalf) + 1f) * 0.5f * Screen.height,
                local.z);
        }
    }
}

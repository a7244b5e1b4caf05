// Stand-in for the Unity engine's assets and rendering parts: TextAsset, Texture, Texture2D (decode
// and encode through StbImageSharp/StbImageWriteSharp), RenderTexture, Camera, Shader, Material,
// Renderer. The renderer is plain: Camera.Render fills its target with the background colour.
// Audio and animation are devices and art: AudioClip, AudioSource and Animator keep plain state.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset(byte[] bytes) { m_bytes = bytes; }
        public byte[] bytes { get { return m_bytes; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, PVRTC_RGB4 = 32 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    /// <summary>Pixels are kept as Color rows, bottom row first, as the engine numbers them.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; private set; }
        public bool compressed { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            // mipChain is ignored and no mip levels are made, unlike Unity, which builds a mip
            // chain when it is true.
            pixels = new Color[width * height];
        }

        /// <summary>Decodes PNG or JPEG bytes, taking the image's own size; false when they are no image.</summary>
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = img.Width;
            height = img.Height;
            format = TextureFormat.RGBA32;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                }
            return true;
        }

        public Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }

        /// <summary>Samples at normalized coordinates, blending the four nearest pixels.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = GetPixel(x0, y0) * (1 - tx) + GetPixel(x0 + 1, y0) * tx;
            Color b = GetPixel(x0, y0 + 1) * (1 - tx) + GetPixel(x0 + 1, y0 + 1) * tx;
            return a * (1 - ty) + b * ty;
        }

        /// <summary>
        /// Does nothing, because pixels are read straight from memory, while Unity needs Apply to
        /// upload pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// Only sets the flag, and format and pixels stay as they are, unlike Unity, which converts
        /// the texture to a compressed format such as DXT.
        /// </summary>
        public void Compress(bool highQuality) { compressed = true; }

        /// <summary>Copies pixels from RenderTexture.active into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, rt.GetPixel((int)source.x + x, (int)source.y + y));
        }

        byte[] Rgba(int components)
        {
            byte[] data = new byte[width * height * components];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * components;
                    data[i] = B(c.r); data[i + 1] = B(c.g); data[i + 2] = B(c.b);
                    if (components == 4) data[i + 3] = B(c.a);
                }
            return data;
        }
        static byte B(float f) { return (byte)Math.Clamp((int)Math.Round(f * 255), 0, 255); }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(Rgba(3), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
                return ms.ToArray();
            }
        }
        public byte[] EncodeToPNG()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(Rgba(4), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        internal readonly Color[] pixels;
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        internal Color GetPixel(int x, int y) { return x < 0 || y < 0 || x >= width || y >= height ? Color.clear : pixels[y * width + x]; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new shader, even for a name that does not exist, unlike Unity, which
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Color color { get; set; } = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; mainTextureScale = source.mainTextureScale; color = source.color; }
    }

    public class Renderer : Component
    {
        Material m_shared, m_instance;
        public bool enabled { get; set; } = true;
        /// <summary>A copy shares the material but makes its own on its first read of material.</summary>
        internal override void OnCloned() { m_instance = null; }
        public Material sharedMaterial { get { return m_shared ?? (m_shared = new Material(Shader.Find("Standard"))); } set { m_shared = value; m_instance = null; } }
        /// <summary>The first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get { return m_instance ?? (m_instance = m_shared = new Material(sharedMaterial)); }
            set { m_instance = m_shared = value; }
        }
    }
    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public int renderCount { get; private set; }

        /// <summary>Plain renderer: fills the target with the background colour.</summary>
        public void Render()
        {
            renderCount++;
            if (targetTexture == null) return;
            for (int i = 0; i < targetTexture.pixels.Length; i++) targetTexture.pixels[i] = backgroundColor;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>A device: play state and a play clock, no sound.</summary>
    public class AudioSource : Behaviour
    {
        float startedAt, pausedTime;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }
        public float time
        {
            get { return isPlaying ? pausedTime + Time.realtimeSinceStartup - startedAt : pausedTime; }
            set { pausedTime = value; startedAt = Time.realtimeSinceStartup; }
        }
        public void Play() { if (!isPlaying) { startedAt = Time.realtimeSinceStartup; isPlaying = true; } }
        public void Stop() { isPlaying = false; pausedTime = 0; }
        public void Pause() { if (isPlaying) { pausedTime = time; isPlaying = false; } }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    /// <summary>Art: keeps its controller and the state it was told to play.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public string currentState { get; private set; }
        public void Play(string stateName) { currentState = stateName; }
    }
}

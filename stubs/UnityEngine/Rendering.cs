// Stand-in of the Unity engine's rendering side: Camera, renderers, TextMesh, Sprite, Texture2D (real PNG bytes),
// Material and Animator. Nothing is drawn: the host prints what the objects hold.
using System;
using System.IO;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Material() { name = "Default Material"; }
        /// <summary>
        /// Copies only the name and colour, where Unity's copy constructor takes over the source's
        /// shader and all its properties.
        /// </summary>
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>RGBA pixels, row 0 at the bottom as in Unity; PNG through the StbImage packages.</summary>
    public class Texture2D : Texture
    {
        byte[] pixels;
        public Texture2D(int width, int height) { Resize(width, height); }
        void Resize(int w, int h) { base.width = w; base.height = h; pixels = new byte[w * h * 4]; }

        public bool LoadImage(byte[] data)
        {
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                Resize(img.Width, img.Height);
                for (int y = 0; y < height; y++) Array.Copy(img.Data, (height - 1 - y) * width * 4, pixels, y * width * 4, width * 4);
                return true;
            }
            catch (Exception) { return false; }
        }

        public byte[] EncodeToPNG()
        {
            var flipped = new byte[pixels.Length];
            for (int y = 0; y < height; y++) Array.Copy(pixels, (height - 1 - y) * width * 4, flipped, y * width * 4, width * 4);
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(flipped, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }

        public void SetPixel(int x, int y, Color c)
        {
            int i = (y * width + x) * 4;
            pixels[i] = (byte)(c.r * 255); pixels[i + 1] = (byte)(c.g * 255); pixels[i + 2] = (byte)(c.b * 255); pixels[i + 3] = (byte)(c.a * 255);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored and the sprite holds only the texture reference, whereas
        /// Unity cuts the sprite from that rect around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    /// <summary>Nothing is animated: the calls are accepted.</summary>
    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
        public void Play(string stateName, int layer, float normalizedTime) { }
        public void SetFloat(string n, float v) { }
        public void SetBool(string n, bool v) { }
    }
}

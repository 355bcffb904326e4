// Stands in for UnityEngine.Texture and Texture2D (blank images of a given size).
namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture() { }

        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // There are no pixels to encode.
        public byte[] EncodeToPNG() { return new byte[0]; }
    }
}

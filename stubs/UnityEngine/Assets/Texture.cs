// Stand-in for UnityEngine textures (Texture, Texture2D, RenderTexture): sizes, and the encoded image bytes a texture was made from.
namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
    }

    public partial class Texture
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public sealed partial class Texture2D
    {
        internal byte[] encoded;

        private Texture2D() { }

        /// <summary>
        /// The format and mip-chain arguments are ignored in this stub, whereas Unity allocates the
        /// texture with them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity's Apply uploads changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        // An image file's bytes, sized from its PNG or JPEG header (8 x 8 when unreadable, as Unity's error texture).
        internal static Texture2D FromImage(byte[] data)
        {
            var t = new Texture2D { encoded = data, width = 8, height = 8 };
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                t.width = BigEndian(data, 16, 4);
                t.height = BigEndian(data, 20, 4);
            }
            else if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        t.height = BigEndian(data, i + 5, 2);
                        t.width = BigEndian(data, i + 7, 2);
                        break;
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return t;
        }

        private static int BigEndian(byte[] data, int offset, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
            {
                v = (v << 8) | data[offset + i];
            }
            return v;
        }
    }

    public class RenderTexture : Texture { }
}

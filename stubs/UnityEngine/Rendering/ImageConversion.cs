// Stand-in for the Unity engine's API (UnityEngine.ImageConversion): encodes a texture's pixels as a real PNG file.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public static class ImageConversion
    {
        private static readonly byte[] s_Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height, channels = tex.format == TextureFormat.RGB24 ? 3 : 4;
            Color32[] px = tex.GetPixels32();
            MemoryStream idat = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * channels];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = px[y * w + x];
                        int o = 1 + x * channels;
                        row[o] = c.r;
                        row[o + 1] = c.g;
                        row[o + 2] = c.b;
                        if (channels == 4)
                        {
                            row[o + 3] = c.a;
                        }
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            byte[] ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, w);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), h);
            ihdr[8] = 8;
            ihdr[9] = (byte)(channels == 4 ? 6 : 2);
            MemoryStream png = new MemoryStream();
            png.Write(s_Signature, 0, s_Signature.Length);
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", idat.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // No JPEG encoder in the stand-in: the bytes are those of EncodeToPNG.
        public static byte[] EncodeToJPG(this Texture2D tex, int quality = 75)
        {
            // quality has no effect, and the output begins with the PNG signature rather than the
            // JPEG data Unity returns.
            return EncodeToPNG(tex);
        }

        // A blank texture of the PNG's own size (art is not decoded); 2x2 for other data.
        internal static Texture2D BlankOfImageSize(byte[] data)
        {
            bool png = data != null && data.Length >= 24 && data.AsSpan(0, 8).SequenceEqual(s_Signature);
            return png ? new Texture2D(BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20)))
                : new Texture2D();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] buf = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(buf, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
            data.CopyTo(buf, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1u)));
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(buf.AsSpan(data.Length + 8), ~crc);
            s.Write(buf, 0, buf.Length);
        }
    }
}

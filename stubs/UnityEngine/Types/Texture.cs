// Stand-in for UnityEngine's Texture and Texture2D: the pixels are kept in memory (row 0 at the bottom, as in the
// engine); EncodeToPNG writes a real PNG, LoadImage decodes 8-bit non-interlaced PNG and takes only the size of a
// JPEG (its pixels stay blank).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        public TextureFormat format { get; private set; }

        void Resize(int w, int h)
        {
            // A negative size becomes 0 here and gives an empty texture, where the engine reports
            // an out-of-range width or height instead.
            width = Math.Max(w, 0);
            height = Math.Max(h, 0);
            pixels = new Color32[width * height];
        }

        // Only level 0 is kept; every level reads and writes it.
        public Color[] GetPixels(int miplevel)
        {
            var result = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                result[i] = pixels[i];
            }
            return result;
        }

        public void SetPixels(Color[] colors, int miplevel)
        {
            // An array of the wrong length is cut to fit here, where the engine reports an error
            // when the number of colors does not match the mip level's pixel count.
            int n = Math.Min(colors.Length, pixels.Length);
            for (int i = 0; i < n; i++)
            {
                pixels[i] = colors[i];
            }
        }

        // Bilinear sample at (u, v) in 0..1, with the edges clamped.
        public Color GetPixelBilinear(float u, float v)
        {
            if (pixels.Length == 0)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            // Coordinates outside 0..1 are always clamped here, while the engine clamps or repeats
            // them by the texture's wrap mode.
            float fx = u * width - 0.5f;
            float fy = v * height - 0.5f;
            int x0 = (int)Math.Floor(fx);
            int y0 = (int)Math.Floor(fy);
            float tx = fx - x0;
            float ty = fy - y0;
            Color a = Lerp(At(x0, y0), At(x0 + 1, y0), tx);
            Color b = Lerp(At(x0, y0 + 1), At(x0 + 1, y0 + 1), tx);
            return Lerp(a, b, ty);
        }

        Color At(int x, int y)
        {
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // The pixels are already in memory; there is no GPU copy to update.
        public void Apply()
        {
        }

        // Nothing is drawn, so the screen reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x;
                    int py = destY + y;
                    if (px >= 0 && py >= 0 && px < width && py < height)
                    {
                        pixels[py * width + px] = new Color32(0, 0, 0, 255);
                    }
                }
            }
        }

        // Replaces the size and pixels with the image's; false (and unchanged) when the data is neither PNG nor JPEG.
        public bool LoadImage(byte[] data)
        {
            // The texture keeps its format here, so a later EncodeToPNG follows the old format,
            // while the engine changes the format to suit the loaded image.
            if (data == null)
            {
                return false;
            }
            if (data.Length > 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                return LoadPng(data);
            }
            if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                return LoadJpegSize(data);
            }
            return false;
        }

        // An 8-bit RGBA PNG of the pixels (RGB for an RGB24 texture).
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * channels];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        int p = 1 + x * channels;
                        row[p] = c.r;
                        row[p + 1] = c.g;
                        row[p + 2] = c.b;
                        if (alpha)
                        {
                            row[p + 3] = c.a;
                        }
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var header = new byte[13];
            PutBigEndian(header, 0, width);
            PutBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutBigEndian(byte[] d, int at, int value)
        {
            d[at] = (byte)(value >> 24);
            d[at + 1] = (byte)(value >> 16);
            d[at + 2] = (byte)(value >> 8);
            d[at + 3] = (byte)value;
        }

        static void WriteChunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            PutBigEndian(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            // The CRC covers the type and the body.
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + body.Length; i++)
            {
                crc ^= i < 8 ? head[i] : body[i - 8];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            var tail = new byte[4];
            PutBigEndian(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
            {
                v = (v << 8) | d[at + i];
            }
            return v;
        }

        bool LoadJpegSize(byte[] d)
        {
            int at = 2;
            while (at + 9 < d.Length && d[at] == 0xFF)
            {
                byte marker = d[at + 1];
                int length = BigEndian(d, at + 2, 2);
                // The frame headers (SOF0..SOF15 but DHT, JPG and DAC) hold the size.
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    Resize(BigEndian(d, at + 7, 2), BigEndian(d, at + 5, 2));
                    return true;
                }
                at += 2 + length;
            }
            return false;
        }

        bool LoadPng(byte[] d)
        {
            int w = 0, h = 0, depth = 0, colorType = 0, interlace = 0;
            byte[] palette = null;
            byte[] paletteAlpha = null;
            var idat = new MemoryStream();
            int at = 8;
            while (at + 8 <= d.Length)
            {
                int length = BigEndian(d, at, 4);
                string type = System.Text.Encoding.ASCII.GetString(d, at + 4, 4);
                int body = at + 8;
                if (body + length > d.Length)
                {
                    return false;
                }
                if (type == "IHDR")
                {
                    w = BigEndian(d, body, 4);
                    h = BigEndian(d, body + 4, 4);
                    depth = d[body + 8];
                    colorType = d[body + 9];
                    interlace = d[body + 12];
                }
                else if (type == "PLTE")
                {
                    palette = new byte[length];
                    Array.Copy(d, body, palette, 0, length);
                }
                else if (type == "tRNS")
                {
                    paletteAlpha = new byte[length];
                    Array.Copy(d, body, paletteAlpha, 0, length);
                }
                else if (type == "IDAT")
                {
                    idat.Write(d, body, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                at = body + length + 4;
            }
            if (w <= 0 || h <= 0)
            {
                return false;
            }
            Resize(w, h);
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (depth != 8 || interlace != 0 || channels == 0 || (colorType == 3 && palette == null))
            {
                // Not a layout this stand-in decodes: the size is taken, the pixels stay blank.
                return true;
            }
            int stride = w * channels;
            var raw = new byte[(stride + 1) * h];
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0;
                int n;
                while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0)
                {
                    read += n;
                }
            }
            var prev = new byte[stride];
            var line = new byte[stride];
            for (int y = 0; y < h; y++)
            {
                int rowStart = y * (stride + 1);
                byte filter = raw[rowStart];
                for (int i = 0; i < stride; i++)
                {
                    int left = i >= channels ? line[i - channels] : 0;
                    int up = prev[i];
                    int upLeft = i >= channels ? prev[i - channels] : 0;
                    int x = raw[rowStart + 1 + i];
                    switch (filter)
                    {
                        case 1: x += left; break;
                        case 2: x += up; break;
                        case 3: x += (left + up) / 2; break;
                        case 4: x += Paeth(left, up, upLeft); break;
                    }
                    line[i] = (byte)x;
                }
                // PNG rows run top down; the engine's rows run bottom up.
                int target = (h - 1 - y) * w;
                for (int x = 0; x < w; x++)
                {
                    int p = x * channels;
                    Color32 c;
                    switch (colorType)
                    {
                        case 0: c = new Color32(line[p], line[p], line[p], 255); break;
                        case 2: c = new Color32(line[p], line[p + 1], line[p + 2], 255); break;
                        case 3:
                            int k = line[p];
                            byte alpha = paletteAlpha != null && k < paletteAlpha.Length ? paletteAlpha[k] : (byte)255;
                            c = 3 * k + 2 < palette.Length ? new Color32(palette[3 * k], palette[3 * k + 1], palette[3 * k + 2], alpha) : new Color32(0, 0, 0, alpha);
                            break;
                        case 4: c = new Color32(line[p], line[p], line[p], line[p + 1]); break;
                        default: c = new Color32(line[p], line[p + 1], line[p + 2], line[p + 3]); break;
                    }
                    pixels[target + x] = c;
                }
                var swap = prev;
                prev = line;
                line = swap;
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a);
            int pb = Math.Abs(p - b);
            int pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
        }
    }
}

// Stand-in for Mono.Android's Android.Graphics (+ .Drawables): colours, typefaces, and bitmaps decoded with
// StbImageSharp so GetPixel returns the real colour.
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.StandIn;
using StbImageSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
        public Color(int argb) : this((argb >> 16) & 0xff, (argb >> 8) & 0xff, argb & 0xff, (argb >> 24) & 0xff) { }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);
        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);
        public static int GetRedComponent(int color) => (color >> 16) & 0xff;
        public static int GetGreenComponent(int color) => (color >> 8) & 0xff;
        public static int GetBlueComponent(int color) => color & 0xff;
        public static int GetAlphaComponent(int color) => (color >> 24) & 0xff;
        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color LightGray => new Color(0xcc, 0xcc, 0xcc);
        public static Color Gray => new Color(0x88, 0x88, 0x88);
        public static Color DarkGray => new Color(0x44, 0x44, 0x44);
        public static Color Red => new Color(255, 0, 0);
        public static Color Transparent => new Color(0, 0, 0, 0);

        public override string ToString() => $"Color [A={A}, R={R}, G={G}, B={B}]";
        public string Hex => $"#{R:X2}{G:X2}{B:X2}";
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object
    {
        public const TypefaceStyle Normal = TypefaceStyle.Normal;
        public string Name { get; }
        internal Typeface(string name) { Name = name; }
        public static Typeface Default { get; } = new Typeface("default");

        /// <summary>The font file must exist in the assets; otherwise Android throws.</summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            // The AssetManager argument is ignored here; the font is checked on disk through
            // Device.Current, whereas Android reads it through the AssetManager passed in.
            if (!File.Exists(Device.Current.AssetPath(path))) throw new Java.IO.FileNotFoundException("font asset not found " + path);
            return new Typeface(path);
        }
    }

    public class Point : Java.Lang.Object
    {
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
        public override string ToString() => $"Point({X}, {Y})";
    }

    public class Bitmap : Java.Lang.Object
    {
        readonly int[] argb;
        public Bitmap(int width, int height, int[] argbPixels) { Width = width; Height = height; argb = argbPixels; }
        public int Width { get; }
        public int Height { get; }
        /// <summary>Where it was decoded from (file name), for the screen print.</summary>
        public string Source { get; internal set; }

        public int GetPixel(int x, int y)
        {
            if (x < 0 || y < 0 || x >= Width || y >= Height) throw new ArgumentException($"pixel {x},{y} outside {Width}x{Height}");
            return argb[y * Width + x];
        }

        /// <summary>
        /// Unlike Android, which throws for out-of-range coordinates or an immutable bitmap, this
        /// stub checks nothing: an x off the row writes into a neighbouring row, and an index past
        /// the array throws IndexOutOfRangeException.
        /// </summary>
        public void SetPixel(int x, int y, int color) { argb[y * Width + x] = color; }

        /// <summary>Writes the pixels as an (uncompressed-deflate) PNG whatever the format asked.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // quality is ignored and the method returns true every time, whereas Android writes
            // JPEG for CompressFormat.Jpeg and applies the quality setting.
            var raw = new MemoryStream();
            for (int y = 0; y < Height; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < Width; x++)
                {
                    int p = argb[y * Width + x];
                    raw.WriteByte((byte)(p >> 16)); raw.WriteByte((byte)(p >> 8)); raw.WriteByte((byte)p); raw.WriteByte((byte)(p >> 24));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            Be(ihdr, 0, Width); Be(ihdr, 4, Height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(stream, "IHDR", ihdr); Chunk(stream, "IDAT", z.ToArray()); Chunk(stream, "IEND", new byte[0]);
            return true;
        }

        static void Be(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8]; Be(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint c = 0xffffffff;
            foreach (var b in head.AsSpan(4).ToArray()) c = Crc(c, b);
            foreach (var b in data) c = Crc(c, b);
            var t = new byte[4]; Be(t, 0, (int)(c ^ 0xffffffff)); s.Write(t);
        }

        static uint Crc(uint c, byte b)
        {
            c ^= b;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
            return c;
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat(string name) { Name = name; }
            public string Name { get; }
            public static CompressFormat Jpeg { get; } = new CompressFormat("JPEG");
            public static CompressFormat Png { get; } = new CompressFormat("PNG");
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Decodes a PNG/JPEG (RGBA) into a Bitmap with Android ARGB ints; null if it isn't one.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            try
            {
                var img = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
                var px = new int[img.Width * img.Height];
                var d = img.Data;
                for (int i = 0; i < px.Length; i++)
                    px[i] = (d[4 * i + 3] << 24) | (d[4 * i] << 16) | (d[4 * i + 1] << 8) | d[4 * i + 2];
                return new Bitmap(img.Width, img.Height, px);
            }
            catch (Exception) { return null; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeStream(new MemoryStream(data, offset, length));

        public static Bitmap DecodeFile(string pathName)
        {
            if (!File.Exists(pathName)) return null;
            using (var s = File.OpenRead(pathName))
            {
                var b = DecodeStream(s);
                if (b != null) b.Source = Path.GetFileName(pathName);
                return b;
            }
        }

        /// <summary>
        /// The Resources argument is ignored here; Device.Current resolves the id, whereas Android
        /// decodes the resource through the Resources passed in.
        /// </summary>
        public static Bitmap DecodeResource(Resources res, int id) => Device.Current.DecodeResourceFile(id);
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>What it shows, for the screen print.</summary>
        public string Name { get; internal set; }

        public static Drawable CreateFromPath(string pathName)
        {
            var b = BitmapFactory.DecodeFile(pathName);
            return b == null ? null : new BitmapDrawable(b);
        }

        public static Task<Drawable> CreateFromPathAsync(string pathName) => Task.Run(() => CreateFromPath(pathName));

        public static Drawable CreateFromStream(Stream stream, string srcName)
        {
            var b = stream == null ? null : BitmapFactory.DecodeStream(stream);
            if (b == null) return null;
            if (srcName != null) b.Source = srcName;
            return new BitmapDrawable(b);
        }
    }

    public class BitmapDrawable : Drawable
    {
        Bitmap bitmap;
        readonly Func<Bitmap> load;
        public BitmapDrawable(Bitmap bitmap) { this.bitmap = bitmap; Name = bitmap == null ? null : bitmap.Source ?? $"bitmap {bitmap.Width}x{bitmap.Height}"; }
        public BitmapDrawable(Resources res, Bitmap bitmap) : this(bitmap) { }
        internal BitmapDrawable(Func<Bitmap> load) { this.load = load; }
        public Bitmap Bitmap => bitmap ?? (bitmap = load?.Invoke());
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; Name = color.Hex; }
        public Color Color { get; }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    /// <summary>Only here so that "using Android.Graphics.Drawables.Shapes;" compiles.</summary>
    public class Shape : Java.Lang.Object { }
}

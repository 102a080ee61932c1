// Stand-in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: colours, bitmaps read
// from the app's PNG drawables, typefaces read from its assets, and drawables known by name.
using System;
using System.IO;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics
{
    public struct Color
    {
        public int A, R, G, B;

        public static Color Transparent => default;

        public static Color Rgb(int red, int green, int blue) => new Color { A = 255, R = red, G = green, B = blue };
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height) { Width = width; Height = height; }

        public int Width { get; }

        public int Height { get; }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight);
    }

    public static class BitmapFactory
    {
        /// <summary>Reads the size from the PNG's header.</summary>
        public static Bitmap DecodeResource(Resources res, int id)
        {
            // Unlike Android, whose BitmapFactory scales a drawable to the screen's density and
            // decodes its pixels, this stub keeps only the width and height stored in the PNG
            // file.
            var png = File.ReadAllBytes(Resources.File("drawable", res.Name("Drawable", id) + ".png"));
            int Int(int at) => png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
            return new Bitmap(Int(16), Int(20));
        }
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface(string asset) { Asset = asset; }

        /// <summary>The asset the typeface was read from; null for the system's own.</summary>
        public string Asset { get; }

        [Register("DEFAULT")] public static Typeface Default { get; private set; } = new Typeface(null);

        [Register("MONOSPACE")] public static Typeface Monospace { get; private set; } = new Typeface(null);

        [Register("SERIF")] public static Typeface Serif { get; private set; } = new Typeface(null);

        [Register("SANS_SERIF")] public static Typeface SansSerif { get; private set; } = new Typeface(null);

        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            mgr.Read(path);
            return new Typeface(path);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal Drawable(string name) { Name = name; }

        public string Name { get; }

        public override string ToString() => Name;
    }
}

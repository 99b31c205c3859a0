// Stand-in for Mono.Android's Android.Graphics: colors, bitmaps of the app's drawables (named after their
// resource, with the texts drawn on them), paints, canvases and color filters.
using System.Collections.Generic;
using Android.Content.Res;

namespace Android.Graphics;

public struct Color
{
    public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
    public byte R { get; }
    public byte G { get; }
    public byte B { get; }
    public byte A { get; }

    public static Color White => new Color(255, 255, 255, 255);
    public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
}

[System.Flags]
public enum PaintFlags { UnderlineText = 8 }

public class Bitmap : Java.Lang.Object
{
    public string Name { get; set; }
    public int Width { get; set; } = 64;
    public int Height { get; set; } = 80;
    /// <summary>The texts drawn on it.</summary>
    public List<string> Texts { get; } = new List<string>();

    public Bitmap Copy(Config config, bool isMutable)
    {
        var copy = new Bitmap { Name = Name, Width = Width, Height = Height };
        copy.Texts.AddRange(Texts);
        return copy;
    }

    public sealed class Config : Java.Lang.Object
    {
        public static Config Argb8888 { get; } = new Config();
    }
}

public static class BitmapFactory
{
    /// <summary>
    /// Every decoded bitmap here is 64 by 80 with no pixels, whatever the drawable, whereas Android
    /// decodes the image at its own size.
    /// </summary>
    public static Bitmap DecodeResource(Resources res, int id) => new Bitmap { Name = res.GetResourceEntryName(id) };
}

public class Xfermode : Java.Lang.Object { }

public class PorterDuff : Java.Lang.Object
{
    public enum Mode { SrcIn, SrcOver }
}

public class PorterDuffXfermode : Xfermode
{
    public PorterDuffXfermode(PorterDuff.Mode mode) { }
}

public class ColorFilter : Java.Lang.Object { }

public class PorterDuffColorFilter : ColorFilter
{
    public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) => Color = color;
    public Color Color { get; }
}

public class Paint : Java.Lang.Object
{
    public float TextSize { get; set; }
    public Color Color { get; set; }
    public Xfermode SetXfermode(Xfermode xfermode) => xfermode;
}

public class Canvas : Java.Lang.Object
{
    readonly Bitmap bitmap;
    public Canvas(Bitmap bitmap) => this.bitmap = bitmap;

    /// <summary>
    /// Leaves no mark in this stub, unlike Android, which draws the source; only DrawText records
    /// anything on the target bitmap.
    /// </summary>
    public void DrawBitmap(Bitmap source, float left, float top, Paint paint) { }
    public void DrawText(string text, float x, float y, Paint paint) => bitmap.Texts.Add(text);
}

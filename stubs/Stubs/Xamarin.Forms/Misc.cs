// Stands in for Xamarin.Forms (not served here), written from GalmeLio's callers:
// value types (Point, Color, Thickness, LayoutOptions), enums, Device, OnPlatform, MessagingCenter, Easing, Keyboard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Forms;

public struct Point(double x, double y)
{
    public double X { get; set; } = x;
    public double Y { get; set; } = y;
    public bool IsEmpty => X == 0 && Y == 0;
    public override string ToString() => $"{{X={X} Y={Y}}}";
}

public static class Device
{
    public const string Android = "Android", iOS = "iOS";
    static readonly double[] namedSizes = { 14, 10, 14, 17, 22, 16, 96, 24, 16, 12 };

    /// <summary>
    /// This is always Android here; in Xamarin.Forms it names the platform the app is running on.
    /// </summary>
    public static string RuntimePlatform => Android;

    // There is one thread of the stand-in's UI: the action runs at once.
    public static void BeginInvokeOnMainThread(Action action) => action();
    /// <summary>
    /// An exception from the delegate reaches the caller at once here; in Xamarin.Forms it faults
    /// the returned task instead.
    /// </summary>
    public static Task InvokeOnMainThreadAsync(Action action) { action(); return Task.CompletedTask; }
    public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => funcTask();
    public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) => Task.FromResult(func());
    public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => funcTask();

    /// <summary>Android's sizes in scaled pixels.</summary>
    public static double GetNamedSize(NamedSize size, Type targetElementType) => namedSizes[(int)size];

    /// <summary>A named static member of a type, case-insensitive ("CenterAndExpand", "Numeric", "Red").</summary>
    internal static T Named<T>(string name) =>
        (T)(typeof(T).GetField(name.Trim(), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null)
            ?? typeof(T).GetProperty(name.Trim(), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null)
            ?? throw new FormatException($"Cannot convert \"{name}\" into {typeof(T).Name}"));
}

public struct Color
{
    /// <summary>
    /// Default's R, G, B and A read 0 here; in Xamarin.Forms they read -1.
    /// </summary>
    readonly bool isSet; // default(Color) is Default: "no color given", the platform's own

    public Color(double r, double g, double b, double a = 1)
    {
        (R, G, B, A) = (Clamp(r), Clamp(g), Clamp(b), Clamp(a));
        isSet = true;
    }

    static double Clamp(double v) => Math.Max(0, Math.Min(1, v));

    public static readonly Color Default = default, Transparent = new Color(1, 1, 1, 0), Black = FromRgb(0, 0, 0), White = FromRgb(255, 255, 255),
        Red = FromRgb(255, 0, 0), Green = FromRgb(0, 128, 0), Blue = FromRgb(0, 0, 255), Yellow = FromRgb(255, 255, 0), Orange = FromRgb(255, 165, 0),
        Gray = FromRgb(128, 128, 128), LightGray = FromRgb(211, 211, 211);

    public double R { get; }
    public double G { get; }
    public double B { get; }
    public double A { get; }
    public bool IsDefault => !isSet;

    public static Color FromRgb(double r, double g, double b) => new Color(r, g, b);
    public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
    public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);
    public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);

    /// <summary>#RGB, #ARGB, #RRGGBB or #AARRGGBB, the '#' optional.</summary>
    public static Color FromHex(string hex)
    {
        hex = hex.Trim().TrimStart('#');
        if (hex.Length < 5)
            hex = string.Concat(hex.Select(c => new string(c, 2)));
        // Here 1, 2, 5 or 7 digits still give a color, and a digit that is not hexadecimal throws
        // FormatException. Xamarin.Forms returns Color.Default for any length other than 3, 4, 6
        // and 8, and reads such a digit as 0.
        var v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture) | (hex.Length == 6 ? 0xFF000000 : 0);
        return FromRgba((int)(v >> 16 & 0xFF), (int)(v >> 8 & 0xFF), (int)(v & 0xFF), (int)(v >> 24));
    }

    public Color MultiplyAlpha(double alpha) => new Color(R, G, B, A * alpha);
    public string ToHex() => IsDefault ? "Default" : "#" + string.Concat(new[] { A, R, G, B }.Select(c => ((int)Math.Round(c * 255)).ToString("X2")));
    internal static Color Parse(string s) => s.Trim().StartsWith("#") ? FromHex(s) : Device.Named<Color>(s);
    public static bool operator ==(Color a, Color b) => a.Equals(b);
    public static bool operator !=(Color a, Color b) => !a.Equals(b);
    public override bool Equals(object obj) => obj is Color c && c.isSet == isSet && c.R == R && c.G == G && c.B == B && c.A == A;
    public override int GetHashCode() => (R, G, B, A, isSet).GetHashCode();
    public override string ToString() => ToHex();
}

public struct Thickness(double left, double top, double right, double bottom)
{
    public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
    public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }

    public double Left { get; set; } = left;
    public double Top { get; set; } = top;
    public double Right { get; set; } = right;
    public double Bottom { get; set; } = bottom;

    public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);

    internal static Thickness Parse(string s)
    {
        var v = s.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
        return v.Length == 1 ? new Thickness(v[0]) : v.Length == 2 ? new Thickness(v[0], v[1]) : new Thickness(v[0], v[1], v[2], v[3]);
    }

    public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
}

public enum LayoutAlignment { Start, Center, End, Fill }

public struct LayoutOptions(LayoutAlignment alignment, bool expands)
{
    public static readonly LayoutOptions Start = new(LayoutAlignment.Start, false), Center = new(LayoutAlignment.Center, false),
        End = new(LayoutAlignment.End, false), Fill = new(LayoutAlignment.Fill, false), StartAndExpand = new(LayoutAlignment.Start, true),
        CenterAndExpand = new(LayoutAlignment.Center, true), EndAndExpand = new(LayoutAlignment.End, true), FillAndExpand = new(LayoutAlignment.Fill, true);

    public LayoutAlignment Alignment { get; set; } = alignment;
    public bool Expands { get; set; } = expands;
    internal static LayoutOptions Parse(string s) => Device.Named<LayoutOptions>(s);
    public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
}

public sealed class Keyboard
{
    readonly string name;
    Keyboard(string name) => this.name = name;

    public static Keyboard Default { get; } = new(nameof(Default));
    public static Keyboard Plain { get; } = new(nameof(Plain));
    public static Keyboard Chat { get; } = new(nameof(Chat));
    public static Keyboard Email { get; } = new(nameof(Email));
    public static Keyboard Numeric { get; } = new(nameof(Numeric));
    public static Keyboard Telephone { get; } = new(nameof(Telephone));
    public static Keyboard Text { get; } = new(nameof(Text));
    public static Keyboard Url { get; } = new(nameof(Url));

    internal static Keyboard Parse(string s) => Device.Named<Keyboard>(s.Replace("Keyboard.", ""));
    public override string ToString() => name;
}

/// <summary>
/// A null function is accepted here and fails only when Ease runs; Xamarin.Forms throws
/// ArgumentNullException in the constructor.
/// </summary>
public class Easing(Func<double, double> easingFunc)
{
    public double Ease(double v) => easingFunc(v);
    public static readonly Easing Linear = new(x => x), SinIn = new(x => 1 - Math.Cos(x * Math.PI / 2)), SinOut = new(x => Math.Sin(x * Math.PI / 2));
}

public enum StackOrientation { Vertical, Horizontal }
public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
public enum TextAlignment { Start, Center, End }
[Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }
public enum Aspect { AspectFit, AspectFill, Fill }
public enum ReturnType { Default, Done, Go, Next, Search, Send }
public enum SeparatorVisibility { Default, None }
public enum ListViewSelectionMode { None, Single }
public enum ListViewCachingStrategy { RetainElement, RecycleElement, RecycleElementAndDataTemplate }
public enum ToolbarItemOrder { Default, Primary, Secondary }

[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public sealed class ContentPropertyAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

/// <summary>The value given for this platform (Android), else Default.</summary>
[ContentProperty(nameof(Platforms))]
public class OnPlatform<T>
{
    public IList<On> Platforms { get; } = new List<On>();
    public T Default { get; set; }

    public static implicit operator T(OnPlatform<T> onPlatform) =>
        onPlatform.Platforms.FirstOrDefault(p => p.Platform?.Contains(Device.RuntimePlatform) == true) is On on ? (T)Conv.To(on.Value, typeof(T)) : onPlatform.Default;
}

[ContentProperty(nameof(Value))]
public sealed class On
{
    public IList<string> Platform { get; set; }
    public object Value { get; set; }
}

public static class MessagingCenter
{
    sealed record Subscription(WeakReference Subscriber, string Message, Type Sender, Type Args, object Source, Action<object, object> Callback);

    static readonly List<Subscription> subscriptions = new();

    /// <summary>
    /// The callback is held strongly here, so a callback whose target is the subscriber keeps the
    /// subscriber alive, and its entry is never dropped as dead. Xamarin.Forms holds such a
    /// callback only through the subscriber's weak reference.
    /// </summary>
    public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class =>
        Add(new(new WeakReference(subscriber), message, typeof(TSender), null, source, (s, a) => callback((TSender)s)));

    public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class =>
        Add(new(new WeakReference(subscriber), message, typeof(TSender), typeof(TArgs), source, (s, a) => callback((TSender)s, (TArgs)a)));

    /// <summary>
    /// A null sender is passed on here; Xamarin.Forms throws ArgumentNullException for it.
    /// </summary>
    public static void Send<TSender>(TSender sender, string message) where TSender : class => Send(sender, message, typeof(TSender), null, null);
    public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class => Send(sender, message, typeof(TSender), typeof(TArgs), args);
    public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), null);
    public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), typeof(TArgs));

    static void Add(Subscription s)
    {
        lock (subscriptions)
            subscriptions.Add(s);
    }

    static void Send(object sender, string message, Type senderType, Type argsType, object args)
    {
        List<Subscription> matching;
        lock (subscriptions)
        {
            subscriptions.RemoveAll(s => !s.Subscriber.IsAlive);
            matching = subscriptions.Where(s => s.Message == message && s.Sender == senderType && s.Args == argsType && (s.Source == null || s.Source == sender)).ToList();
        }
        matching.ForEach(s => s.Callback(sender, args));
    }

    static void Remove(object subscriber, string message, Type sender, Type args)
    {
        lock (subscriptions)
            subscriptions.RemoveAll(s => s.Subscriber.Target == subscriber && s.Message == message && s.Sender == sender && s.Args == args);
    }
}

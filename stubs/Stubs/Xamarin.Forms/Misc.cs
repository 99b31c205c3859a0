// Stands in for Xamarin.Forms (not served here), written from GalmeLio's callers:
// value types (Point, Color, Thickness, LayoutOptions...), enums, Device, OnPlatform, MessagingCenter, Easing, Keyboard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public override string ToString() => $"{{X={X} Y={Y}}}";
    }

    public static class Device
    {
        public const string Android = "Android";
        public const string iOS = "iOS";

        public static string RuntimePlatform => Android;

        // There is one thread of the stand-in's UI: the action runs at once.
        public static void BeginInvokeOnMainThread(Action action) => action();

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => funcTask();
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) => Task.FromResult(func());
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => funcTask();

        /// <summary>Android's sizes in scaled pixels.</summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }
    }

    public struct Color
    {
        readonly bool isSet;

        public Color(double r, double g, double b, double a)
        {
            R = Clamp(r);
            G = Clamp(g);
            B = Clamp(b);
            A = Clamp(a);
            isSet = true;
        }

        public Color(double r, double g, double b) : this(r, g, b, 1) { }

        static double Clamp(double v) => Math.Max(0, Math.Min(1, v));

        /// <summary>"No color given": the platform's own.</summary>
        public static readonly Color Default = default;
        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color Green = FromRgb(0, 128, 0);
        public static readonly Color Blue = FromRgb(0, 0, 255);
        public static readonly Color Yellow = FromRgb(255, 255, 0);
        public static readonly Color Orange = FromRgb(255, 165, 0);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color LightGray = FromRgb(211, 211, 211);
        public static readonly Color DarkGray = FromRgb(169, 169, 169);
        public static readonly Color Silver = FromRgb(192, 192, 192);
        public static readonly Color Purple = FromRgb(128, 0, 128);
        public static readonly Color Pink = FromRgb(255, 192, 203);
        public static readonly Color Navy = FromRgb(0, 0, 128);
        public static readonly Color Lime = FromRgb(0, 255, 0);
        public static readonly Color Teal = FromRgb(0, 128, 128);
        public static readonly Color Aqua = FromRgb(0, 255, 255);
        public static readonly Color Maroon = FromRgb(128, 0, 0);
        public static readonly Color Brown = FromRgb(165, 42, 42);

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public bool IsDefault => !isSet;

        public static Color FromRgb(double r, double g, double b) => new Color(r, g, b, 1);
        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
        public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);

        /// <summary>#RGB, #ARGB, #RRGGBB or #AARRGGBB, the '#' optional.</summary>
        public static Color FromHex(string hex)
        {
            hex = hex.Trim().TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            var v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (hex.Length == 6)
                v |= 0xFF000000;
            return FromRgba((int)(v >> 16 & 0xFF), (int)(v >> 8 & 0xFF), (int)(v & 0xFF), (int)(v >> 24));
        }

        public Color MultiplyAlpha(double alpha) => new Color(R, G, B, A * alpha);

        public string ToHex() => IsDefault ? "Default" : $"#{(int)Math.Round(A * 255):X2}{(int)Math.Round(R * 255):X2}{(int)Math.Round(G * 255):X2}{(int)Math.Round(B * 255):X2}";

        internal static Color Parse(string s)
        {
            s = s.Trim();
            if (s.StartsWith("#"))
                return FromHex(s);
            var field = typeof(Color).GetField(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            return field != null ? (Color)field.GetValue(null) : throw new FormatException($"Cannot convert \"{s}\" into Color");
        }

        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override bool Equals(object obj) => obj is Color c && c.isSet == isSet && c.R == R && c.G == G && c.B == B && c.A == A;
        public override int GetHashCode() => (R, G, B, A, isSet).GetHashCode();
        public override string ToString() => ToHex();
    }

    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);

        internal static Thickness Parse(string s)
        {
            var v = s.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            return v.Length == 1 ? new Thickness(v[0]) : v.Length == 2 ? new Thickness(v[0], v[1]) : new Thickness(v[0], v[1], v[2], v[3]);
        }

        public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }

        public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomLeft = bottomLeft;
            BottomRight = bottomRight;
        }

        public double TopLeft { get; }
        public double TopRight { get; }
        public double BottomLeft { get; }
        public double BottomRight { get; }

        public static implicit operator CornerRadius(double uniformRadius) => new CornerRadius(uniformRadius);

        internal static CornerRadius Parse(string s)
        {
            var v = s.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            return v.Length == 1 ? new CornerRadius(v[0]) : new CornerRadius(v[0], v[1], v[2], v[3]);
        }
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        internal static LayoutOptions Parse(string s) =>
            (LayoutOptions)(typeof(LayoutOptions).GetField(s.Trim(), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null)
                ?? throw new FormatException($"Cannot convert \"{s}\" into LayoutOptions"));

        public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
    }

    public sealed class Keyboard
    {
        readonly string name;
        Keyboard(string name) => this.name = name;

        public static Keyboard Default { get; } = new Keyboard(nameof(Default));
        public static Keyboard Plain { get; } = new Keyboard(nameof(Plain));
        public static Keyboard Chat { get; } = new Keyboard(nameof(Chat));
        public static Keyboard Email { get; } = new Keyboard(nameof(Email));
        public static Keyboard Numeric { get; } = new Keyboard(nameof(Numeric));
        public static Keyboard Telephone { get; } = new Keyboard(nameof(Telephone));
        public static Keyboard Text { get; } = new Keyboard(nameof(Text));
        public static Keyboard Url { get; } = new Keyboard(nameof(Url));

        internal static Keyboard Parse(string s) =>
            (Keyboard)(typeof(Keyboard).GetProperty(s.Trim().Replace("Keyboard.", ""), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null)
                ?? throw new FormatException($"Cannot convert \"{s}\" into Keyboard"));

        public override string ToString() => name;
    }

    public class Easing
    {
        readonly Func<double, double> easingFunc;
        public Easing(Func<double, double> easingFunc) => this.easingFunc = easingFunc;
        public double Ease(double v) => easingFunc(v);

        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinIn = new Easing(x => 1 - Math.Cos(x * Math.PI / 2));
        public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI / 2));
        public static readonly Easing SinInOut = new Easing(x => -Math.Cos(Math.PI * x) / 2 + 0.5);
        public static readonly Easing CubicIn = new Easing(x => x * x * x);
        public static readonly Easing CubicOut = new Easing(x => Math.Pow(x - 1, 3) + 1);
        public static readonly Easing CubicInOut = new Easing(x => x < 0.5 ? 4 * x * x * x : Math.Pow(2 * x - 2, 3) / 2 + 1);
        public static readonly Easing SpringIn = new Easing(x => x * x * (2.7 * x - 1.7));
        public static readonly Easing SpringOut = new Easing(x => (x - 1) * (x - 1) * (2.7 * (x - 1) + 1.7) + 1);
    }

    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum TextAlignment { Start, Center, End }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    [Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    [Flags] public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }
    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }
    public enum TextTransform { None, Default, Lowercase, Uppercase }
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum ReturnType { Default, Done, Go, Next, Search, Send }
    public enum SeparatorVisibility { Default, None }
    public enum ListViewSelectionMode { None, Single }
    public enum ListViewCachingStrategy { RetainElement, RecycleElement, RecycleElementAndDataTemplate }
    public enum ToolbarItemOrder { Default, Primary, Secondary }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) => Name = name;
        public string Name { get; }
    }

    /// <summary>The value given for this platform (Android), else Default.</summary>
    [ContentProperty(nameof(Platforms))]
    public class OnPlatform<T>
    {
        public IList<On> Platforms { get; } = new List<On>();
        public T Default { get; set; }

        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            var on = onPlatform.Platforms.FirstOrDefault(p => p.Platform?.Contains(Device.RuntimePlatform) == true);
            return on != null ? (T)Conv.To(on.Value, typeof(T)) : onPlatform.Default;
        }
    }

    [ContentProperty(nameof(Value))]
    public sealed class On
    {
        public IList<string> Platform { get; set; }
        public object Value { get; set; }
    }

    public static class MessagingCenter
    {
        sealed class Subscription
        {
            internal WeakReference Subscriber;
            internal string Message;
            internal Type Sender, Args;
            internal object Source;
            internal Action<object, object> Callback;
        }

        static readonly List<Subscription> subscriptions = new List<Subscription>();

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class =>
            Add(subscriber, message, typeof(TSender), null, source, (s, a) => callback((TSender)s));

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class =>
            Add(subscriber, message, typeof(TSender), typeof(TArgs), source, (s, a) => callback((TSender)s, (TArgs)a));

        public static void Send<TSender>(TSender sender, string message) where TSender : class => Send(sender, message, typeof(TSender), null, null);
        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class => Send(sender, message, typeof(TSender), typeof(TArgs), args);
        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), null);
        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), typeof(TArgs));

        static void Add(object subscriber, string message, Type sender, Type args, object source, Action<object, object> callback)
        {
            lock (subscriptions)
                subscriptions.Add(new Subscription { Subscriber = new WeakReference(subscriber), Message = message, Sender = sender, Args = args, Source = source, Callback = callback });
        }

        static void Send(object sender, string message, Type senderType, Type argsType, object args)
        {
            List<Subscription> matching;
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => !s.Subscriber.IsAlive);
                matching = subscriptions.Where(s => s.Message == message && s.Sender == senderType && s.Args == argsType && (s.Source == null || s.Source == sender)).ToList();
            }
            foreach (var s in matching)
                s.Callback(sender, args);
        }

        static void Remove(object subscriber, string message, Type sender, Type args)
        {
            lock (subscriptions)
                subscriptions.RemoveAll(s => s.Subscriber.Target == subscriber && s.Message == message && s.Sender == sender && s.Args == args);
        }
    }
}

// Stand-in for the few Xamarin.Forms types that GalmeLio.Core names (not served here);
// the Forms stand-in grows around them.
using System;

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

        /// <summary>There is one thread of the stand-in's UI: the action runs at once.</summary>
        public static void BeginInvokeOnMainThread(Action action) => action();
    }
}

namespace Xamarin.Forms.Xaml
{
    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }
}

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) => Name = name;

        public string Name { get; }
    }
}

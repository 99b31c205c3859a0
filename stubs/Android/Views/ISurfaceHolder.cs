// Stand-in for Mono.Android's Android.Views.ISurfaceHolder: the type that the camera binding takes.
using Android.Runtime;

namespace Android.Views
{
    /// <summary>
    /// Empty here, while Android's ISurfaceHolder declares members such as AddCallback and Surface.
    /// </summary>
    public interface ISurfaceHolder : IJavaObject { }
}

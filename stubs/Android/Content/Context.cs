// Stand-in for Mono.Android's Android.Content.Context: the type that the camera binding (001) takes.
namespace Android.Content
{
    public abstract class Context : Java.Lang.Object { }
}

// Stand-in for Google Play services' bindings Android.Gms.Vision.Detector and
// Android.Gms.Common.Images.Size: the types that the camera binding names.
namespace Android.Gms.Vision
{
    public abstract class Detector : Java.Lang.Object { }
}

namespace Android.Gms.Common.Images
{
    public class Size : Java.Lang.Object { }
}

// Stand-in for FFImageLoading.Forms (not served here), written from GalmeLio's XAML: CachedImage,
// an Image that the real package loads through its cache (and animates, for GIFs); here a plain Image.
namespace FFImageLoading.Forms
{
    /// <summary>
    /// Only an Image with nothing added, while the FFImageLoading CachedImage derives from View.
    /// </summary>
    public class CachedImage : Xamarin.Forms.Image
    {
    }
}

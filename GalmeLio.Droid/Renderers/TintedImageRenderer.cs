/*
 * Android image renderer for TintedImage that applies the tint color as a source-in color filter
 * on the native image view. The tint is set when an element is attached, and again whenever the
 * tint color or the image source changes. A transparent tint means no tint: any filter already
 * present is cleared instead.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(GalmeLio.Views.TintedImage), typeof(GalmeLio.Droid.Renderers.TintedImageRenderer))]
namespace GalmeLio.Droid.Renderers
{
    using Android.Content;
    using Android.Graphics;
    using GalmeLio.Views;
    using System.ComponentModel;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using NativeColor = Android.Graphics.Color;

    public class TintedImageRenderer : ImageRenderer
    {
        public TintedImageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                SetTint();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // The tint is reapplied after a source change as well as after a color change, so a
            // newly loaded image is filtered too.
            if (e.PropertyName == TintedImage.TintColorProperty.PropertyName ||
                e.PropertyName == TintedImage.SourceProperty.PropertyName)
            {
                SetTint();
            }
        }

        private void SetTint()
        {
            // Either side may be missing while the renderer is being attached or torn down.
            if (this.Control == null || this.Element == null)
            {
                return;
            }

            // The cast holds because this renderer is exported only for TintedImage.
            TintedImage tintedImage = (TintedImage)this.Element;

            // Transparent acts as the "no tint" value, so the image keeps its own colors.
            if (tintedImage.TintColor.Equals(Xamarin.Forms.Color.Transparent))
            {
                if (this.Control.ColorFilter != null)
                {
                    this.Control.ClearColorFilter();
                }
            }
            else
            {
                // SrcIn keeps each pixel's alpha from the image and takes its color from the tint.
                // A black icon on a clear background tinted red becomes a red icon with the same
                // transparent areas.
                PorterDuffColorFilter filter = new PorterDuffColorFilter(tintedImage.TintColor.ToAndroid(), PorterDuff.Mode.SrcIn);
                this.Control.SetColorFilter(filter);
            }
        }
    }
}

/*
 * Replaces the renderer for every Xamarin.Forms Button and keeps its text color and background
 * alpha in step with IsEnabled: alpha 1 when enabled, 0.6 when disabled.
 */
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

[assembly: ExportRenderer(typeof(Button), typeof(GalmeLio.Droid.Renderers.MeterialButtonRenderer))]
namespace GalmeLio.Droid.Renderers
{
    public class MeterialButtonRenderer : ButtonRenderer
    {
        public MeterialButtonRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // Applied on attach only to buttons that start disabled; enabled buttons keep their
            // declared colors until IsEnabled changes.
            if (e.NewElement != null && Control != null && !this.Element.IsEnabled)
            {
                SetColors();
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(sender, args);

            if (args.PropertyName == "IsEnabled")
            {
                SetColors();
            }
        }

        private void SetColors()
        {
            Control.SetTextColor(Element.TextColor.ToAndroid());
            // A disabled button with background (0.2, 0.4, 0.8, 1) becomes (0.2, 0.4, 0.8, 0.6),
            // and re-enabling restores alpha 1. Default backgrounds are untouched. Writing
            // BackgroundColor raises a change for that property, not IsEnabled, so this does not
            // re-enter.
            if (!Element.BackgroundColor.IsDefault)
                Element.BackgroundColor = Color.FromRgba(Element.BackgroundColor.R, Element.BackgroundColor.G, Element.BackgroundColor.B, this.Element.IsEnabled ? 1 : 0.6);
        }
    }
}

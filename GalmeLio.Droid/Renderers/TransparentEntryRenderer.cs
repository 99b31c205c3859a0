/*
 * Replaces the renderer for every Xamarin.Forms Entry and removes the native EditText background,
 * including its underline, when an element is attached.
 */
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Entry = Xamarin.Forms.Entry;

[assembly: ExportRenderer(typeof(Entry), typeof(GalmeLio.Droid.Renderers.TransparentEntryRenderer))]
namespace GalmeLio.Droid.Renderers
{
    public class TransparentEntryRenderer : EntryRenderer
    {
        public TransparentEntryRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Runs only when a new element is attached; detaching (NewElement null) leaves the
            // control alone.
            if (e.NewElement != null)
            {
                Control.Background = null;
            }
        }
    }
}

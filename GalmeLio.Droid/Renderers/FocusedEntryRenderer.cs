/*
 * Android renderer for FocusedEntry that reacts when the password flag changes. Turning the flag
 * on applies password masking to the native text field. In both directions, the element is then
 * asked to restore its cursor position.
 */
using Android.Content;
using Android.Text.Method;
using GalmeLio;
using GalmeLio.Droid.Renderers;
using GalmeLio.Views;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FocusedEntry), typeof(FocusedEntryRenderer))]
namespace GalmeLio.Droid.Renderers
{
    public class FocusedEntryRenderer : TransparentEntryRenderer
    {
        public FocusedEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Base processing runs first, so the cursor restore below follows whatever the base
            // renderer applies for this change.
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == FocusedEntry.IsPasswordProperty.PropertyName)
            {
                if (this.Element.IsPassword)
                {
                    // Setting a transformation method re-renders the text field.
                    // RestoreCursorPosition on the element is then called, and it is also called
                    // when the flag is turned off.
                    this.Control.TransformationMethod = PasswordTransformationMethod.Instance;
                    (this.Element as FocusedEntry)?.RestoreCursorPosition();
                }
                else
                {
                    (this.Element as FocusedEntry)?.RestoreCursorPosition();
                }
            }
        }
    }
}

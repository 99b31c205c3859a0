/*
 * Underlines the text of a native TextView when the effect is attached, under the GalmeLio
 * resolution group that the assembly declares once for all its effects.
 */
using Android.Graphics;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportEffect(typeof(GalmeLio.Droid.Effects.UnderlineEffect), nameof(GalmeLio.Droid.Effects.UnderlineEffect))]
namespace GalmeLio.Droid.Effects
{
    public class UnderlineEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            var control = Control as TextView;

            // Controls that are not TextViews are skipped, and the flag is OR'd in so existing
            // paint flags survive.
            if (control != null)
            {
                // set underline flag
                control.PaintFlags |= PaintFlags.UnderlineText;
            }
        }

        protected override void OnDetached()
        {
        }
    }
}

/*
 * Gives a control the theme's selectable-item background, a flat surface with the standard touch
 * feedback, when the effect is attached. The assembly attributes make it resolvable from shared
 * code as "GalmeLio.TransparentButtonEffect".
 */
using Android.Content;
using Android.Util;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ResolutionGroupName("GalmeLio")]
[assembly: Xamarin.Forms.ExportEffect(typeof(GalmeLio.Droid.Effects.TransparentButtonEffect), nameof(GalmeLio.Droid.Effects.TransparentButtonEffect))]
namespace GalmeLio.Droid.Effects
{
    public class TransparentButtonEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            using (var outValue = new TypedValue())
            {
                // Passing true resolves attribute references, so ResourceId names the final
                // drawable rather than another attribute.
                Android.App.Application.Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackground, outValue, true);
                // Replaces whatever background the control had, and OnDetached leaves it in place.
                Control.SetBackgroundResource(outValue.ResourceId);
            }
        }

        protected override void OnDetached()
        {
        }
    }
}

/*
 * A routing effect that resolves to the platform effect registered as
 * GalmeLio.TransparentButtonEffect.
 */
using Xamarin.Forms;

namespace GalmeLio.Effects
{
    public class TransparentButtonEffect : RoutingEffect
    {
        public TransparentButtonEffect() : base("GalmeLio." + nameof(TransparentButtonEffect))
        {

        }
    }
}

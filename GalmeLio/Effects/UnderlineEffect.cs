/*
 * A routing effect that resolves to the platform effect registered as GalmeLio.UnderlineEffect.
 */
using Xamarin.Forms;

namespace GalmeLio.Effects
{
    public class UnderlineEffect : RoutingEffect
    {
        public UnderlineEffect() : base("GalmeLio." + nameof(UnderlineEffect))
        {
        }
    }
}

/*
 * Image that carries a two-way bindable TintColor defaulting to black; this class only stores the
 * colour and applies it to nothing itself.
 */
using Xamarin.Forms;

namespace GalmeLio.Views
{
    public class TintedImage : Image
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(propertyName: "TintColor",
                returnType: typeof(Color),
                declaringType: typeof(TintedImage),
                defaultValue: Color.Black,
                defaultBindingMode: BindingMode.TwoWay);

        public Color TintColor
        {
            get { return (Color)GetValue(TintColorProperty); }
            set
            {
                SetValue(TintColorProperty, value);
            }
        }
    }
}

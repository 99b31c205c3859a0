/*
 * ToolbarItem carrying an extra two-way bindable ImagePath string, null by default; nothing in
 * this class reads or applies it.
 */
using Xamarin.Forms;

namespace GalmeLio.Views
{
    public class CustomToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty ImagePathProperty =
                    BindableProperty.Create("ImagePath", typeof(string), typeof(CustomToolbarItem), null, BindingMode.TwoWay, null, null, null, null);

        public string ImagePath
        {
            get { return (string)GetValue(ImagePathProperty); }
            set
            {
                SetValue(ImagePathProperty, value);
            }
        }
    }
}

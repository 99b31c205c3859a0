/*
 * Reusable tile that shows an icon, a placeholder caption and a text value from bindable
 * properties. Each property has a change callback that writes the new value into the named element
 * of the compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripInfoTileView : ContentView
    {
        /// <summary>
        /// All three properties default to one-way binding, so values flow only from the source
        /// into the tile. Each change callback pushes the new value straight to the matching child
        /// element.
        /// </summary>
        public static readonly BindableProperty
            IconSourceProperty = BindableProperty.Create("IconSource", typeof(ImageSource), typeof(TripInfoTileView), propertyChanged: IconSourceChanged, defaultBindingMode: BindingMode.OneWay),
            PlaceholderTextProperty = BindableProperty.Create("PlaceholderText", typeof(string), typeof(TripInfoTileView), propertyChanged: PlaceholderTextChanged, defaultBindingMode: BindingMode.OneWay),
            TextProperty = BindableProperty.Create("Text", typeof(string), typeof(TripInfoTileView), propertyChanged: TextChanged, defaultBindingMode: BindingMode.OneWay);

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }
        public string PlaceholderText
        {
            // The stored value is converted with ToString, so a missing value reads back as null
            // rather than throwing.
            get { return GetValue(PlaceholderTextProperty)?.ToString(); }
            set { SetValue(PlaceholderTextProperty, value); }
        }
        public string Text
        {
            get { return GetValue(TextProperty)?.ToString(); }
            set { SetValue(TextProperty, value); }
        }

        public TripInfoTileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The static callbacks locate children by their XAML names: "iconImage",
        /// "placeholderLabel" and "textLabel". Renaming any of them in the XAML breaks the matching
        /// callback, because FindByName then returns null. Null text values are passed through as
        /// null.
        /// </summary>
        private static void IconSourceChanged(BindableObject bindable, object oldValue, object newValue)
            => ((ContentView)bindable).FindByName<Image>("iconImage").Source = (ImageSource)newValue;
        private static void PlaceholderTextChanged(BindableObject bindable, object oldValue, object newValue)
            => ((ContentView)bindable).FindByName<Label>("placeholderLabel").Text = newValue?.ToString();
        private static void TextChanged(BindableObject bindable, object oldValue, object newValue)
            => ((ContentView)bindable).FindByName<Label>("textLabel").Text = newValue?.ToString();
    }
}

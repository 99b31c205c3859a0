/*
 * Builds a white notification strip in code, with an icon and an orange message label side by side
 * in a horizontal StackLayout. IconSource and Message reach those two controls through change
 * callbacks, which can rely on them because the constructor creates both before any binding is
 * applied. The negative top margin draws the strip 40 units up over whatever sits above it.
 */
using Xamarin.Forms;

namespace GalmeLio.Views
{
    public class NotificationView : ContentView
    {
        public static readonly BindableProperty IconSourceProperty =
            BindableProperty.Create("IconSource", typeof(ImageSource), typeof(NotificationView), null, BindingMode.TwoWay, null, IconSourceChanged, null, null);

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set
            {
                SetValue(IconSourceProperty, value);
            }
        }

        public static readonly BindableProperty MessageProperty =
            BindableProperty.Create("Message", typeof(string), typeof(NotificationView), null, BindingMode.TwoWay, null, MessageChanged, null, null);

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set
            {
                SetValue(MessageProperty, value);
            }
        }

        /// <summary>
        /// Public fields set once in the constructor and never replaced in this class; the static
        /// callbacks write to them.
        /// </summary>
        public Image IconImage;
        public Label MessageLabel;

        public NotificationView()
        {
            IconImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };

            MessageLabel = new Label
            {
                TextColor = Color.FromHex("F99C64"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };

            BackgroundColor = Color.White;
            Margin = new Thickness(0, -40, 0, 0);
            VerticalOptions = LayoutOptions.Start;
            Content = new StackLayout
            {
                Spacing = 10,
                Padding = new Thickness(20, 10),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    IconImage,
                    MessageLabel
                }
            };
        }

        private static void IconSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (bindable as NotificationView);
            control.IconImage.Source = (ImageSource)newValue;
        }
        
        private static void MessageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (bindable as NotificationView);
            // A null message clears the label text.
            control.MessageLabel.Text = newValue?.ToString();
        } 
    }
}

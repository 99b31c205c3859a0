/*
 * Builds a round, tappable button in code: a 50×50 Frame with corner radius 25 (half its size,
 * which gives a circle) in PrimaryDarkColor, holding a centred Image. IconSource is copied onto
 * that image through a change callback, and a tap anywhere on the view runs Command.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace GalmeLio.Views
{
    public class FloatingButton : ContentView
    {
        public static readonly BindableProperty IconSourceProperty =
            BindableProperty.Create("IconSource", typeof(ImageSource), typeof(FloatingButton), null, BindingMode.TwoWay, null, IconSourceChanged, null, null);

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set
            {
                SetValue(IconSourceProperty, value);
            }
        }

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command", typeof(ICommand), typeof(FloatingButton), null, BindingMode.TwoWay, null,
                                        null, null, null);

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        public FloatingButton()
        {
            var frame = new Frame
            {
                HeightRequest = 50,
                WidthRequest = 50,
                BackgroundColor = (Color)Application.Current.Resources["PrimaryDarkColor"],
                HasShadow = false,
                CornerRadius = 25,
                Padding = 0,
                Content = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                }
            };

            Content = frame;
            // The recognizer sits on the outer view, so taps on either the frame or the icon
            // trigger it.
            GestureRecognizers.Add(new TapGestureRecognizer(ExecuteCommand));

        }

        /// <summary>
        /// A missing command makes the tap a no-op. Otherwise the command runs with a null
        /// parameter, and only when CanExecute(null) allows it.
        /// </summary>
        private void ExecuteCommand(View view, object arg) 
        {
            if (Command == null)
                return;

            if(Command.CanExecute(null))
                Command.Execute(null);
        }

        private static void IconSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Walks from Content to the Frame and then to its Image, matching the structure built
            // in the constructor.
            var icon = ((bindable as FloatingButton)?.Content as Frame)?.Content as Image;
            icon.Source = (ImageSource)newValue;
        }
    }
}

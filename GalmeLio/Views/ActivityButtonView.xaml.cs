/*
 * Wraps a named XAML Button, Frame and ActivityIndicator in a reusable view whose bindable
 * properties are pushed onto those children by static change callbacks. Text and Command are
 * forwarded to the button, IsBusy hides the button while true, and IsFilled swaps between a filled
 * PrimaryColor style and a white outlined style. IsEnabled changes are handled separately in
 * OnPropertyChanged, which recolours the button from application resources. Change callbacks fire
 * only when a value actually changes, so the children keep their XAML-defined look until a
 * property is set to something other than its default.
 */
using GalmeLio.Core;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Views
{
    public partial class ActivityButtonView : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(ActivityButtonView), default(string), BindingMode.TwoWay, null, ButtonTextPropertyChanged);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command", typeof(ICommand), typeof(ActivityButtonView), default(ICommand), BindingMode.TwoWay, null, CommandPropertyChanged);

        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create("IsBusy", typeof(bool), typeof(ActivityButtonView), default(bool), BindingMode.TwoWay, null, IsBusyPropertyChanged);

        /// <summary>
        /// Defaults to true, so leaving IsFilled unset never invokes IsFilledPropertyChanged; the
        /// filled look must then come from the XAML markup itself.
        /// </summary>
        public static readonly BindableProperty IsFilledProperty =
            BindableProperty.Create("IsFilled", typeof(bool), typeof(ActivityButtonView), true, BindingMode.TwoWay, null, IsFilledPropertyChanged);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
            }
        }
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set
            {
                SetValue(CommandProperty, value);
            }
        }
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set
            {
                SetValue(IsBusyProperty, value);
            }
        }
        public bool IsFilled
        {
            get { return (bool)GetValue(IsFilledProperty); }
            set
            {
                SetValue(IsFilledProperty, value);
            }
        }

        /// <summary>
        /// Runs for every property change on the view, but only IsEnabled is acted on. Disabled
        /// shows PrimaryLightColor for both background and border, and enabled restores a
        /// PrimaryColor border with a background chosen by IsFilled. The frame and text colour are
        /// not touched here, and a later IsFilled change overwrites these button colours whatever
        /// IsEnabled is.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(IsEnabled))
            {
                if (!IsEnabled)
                {
                    button.BackgroundColor = (Color)Application.Current.Resources["PrimaryLightColor"];
                    button.BorderColor = (Color)Application.Current.Resources["PrimaryLightColor"];
                }
                else
                {
                    button.BackgroundColor = IsFilled ? (Color)Application.Current.Resources["PrimaryColor"] : Color.White;
                    button.BorderColor = (Color)Application.Current.Resources["PrimaryColor"];
                }
            }
        }

        public ActivityButtonView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static callbacks cannot use the instance's generated fields, so each one looks the child
        /// up by its x:Name through FindByName; these names must match the XAML.
        /// </summary>
        private static void CommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customButton = (ActivityButtonView)bindable;
            var button = customButton.FindByName<Button>("button");
            button.Command = (ICommand)newValue;
        }

        private static void ButtonTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customButton = (ActivityButtonView)bindable;
            var button = customButton.FindByName<Button>("button");
            button.Text = newValue?.ToString();
        }

        private static void IsBusyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customButton = (ActivityButtonView)bindable;
            var button = customButton.FindByName<Button>("button");
            // A value of true hides the button, and false shows it again.
            button.IsVisible = !(bool)newValue;
        }

        private static void IsFilledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customButton = (ActivityButtonView)bindable;
            var button = customButton.FindByName<Button>("button");
            var frame = customButton.FindByName<Frame>("buttonFrame");
            var indicator = customButton.FindByName<ActivityIndicator>("activityIndicator");

            // Filled gives a primary background with white text and spinner, while outlined gives
            // a white background with primary-coloured text and spinner, so the indicator stays
            // visible against either background.
            if ((bool)newValue)
            {
                button.BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
                frame.BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
                button.TextColor = Color.White;
                indicator.Color = Color.White;
            }
            else
            {
                button.BackgroundColor = Color.White;
                frame.BackgroundColor = Color.White;
                button.TextColor = (Color)Application.Current.Resources["PrimaryColor"];
                indicator.Color = (Color)Application.Current.Resources["PrimaryColor"];
            }

        }
    }
}

/*
 * Code-behind for the login screen that handles what the XAML can't. On iOS it pads the page above
 * the keyboard through "kboard" messages, hides the logo and language button while any entry has
 * focus, and swaps the login form for a language popup. Taps are routed to the view model, and
 * applying a language rebuilds the page by re-running InitializePage.
 */
using GalmeLio.ViewModels.Login;
using MvvmCross.Forms.Presenters.Attributes;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GalmeLio.Screens.Login
{
    [MvxContentPagePresentation(WrapInNavigationPage = true, NoHistory = true)]
    public partial class DriverLoginPage : BaseContentPage<DriverLoginViewModel>
    {
        /// <summary>
        /// MessagingCenter message name whose double payload is the keyboard height; it is
        /// subscribed on iOS only.
        /// </summary>
        const string KeyboardNotification = "kboard";

        public DriverLoginPage()
        {
            InitializePage();
        }

        void InitializePage()
        {
            InitializeComponent();

            DevSettingsButton.IsVisible = false;

            if (Device.RuntimePlatform == Device.iOS)
                MessagingCenter.Subscribe<object, double>(this, KeyboardNotification, HandleKeyboard);

            // Grows the scroll content to at least the container's height so short content fills
            // the screen; it never shrinks it back.
            Container.SizeChanged += (s, e) =>
            {
                if (ScrollContent.HeightRequest < Container.Height)
                    ScrollContent.HeightRequest = Container.Height;
            };

            SubscribeElements();
        }

        void SubscribeElements()
        {
            ShowPasswordButton.Pressed += (s, e) =>
            {
                PasswordEntry.SaveCursorPosition();
                ViewModel.IsPasswordHidden = false;
            };

            // Keyboard messages are not handled for about 100 ms after the password is hidden
            // again, so heights reported during that toggle leave the page margin unchanged.
            ShowPasswordButton.Released += async (s, e) =>
            {
                ViewModel.IsPasswordHidden = true;

                if (Device.RuntimePlatform == Device.iOS)
                    MessagingCenter.Unsubscribe<object, double>(this, KeyboardNotification);

                await Task.Delay(100).ContinueWith(t =>
                {
                    if (Device.RuntimePlatform == Device.iOS)
                        MessagingCenter.Subscribe<object, double>(this, KeyboardNotification, HandleKeyboard);
                });
            };
            LoginButton.GestureRecognizers.Add(new TapGestureRecognizer(HandleLogInTap));
            SelectLocaleBtn.GestureRecognizers.Add(new TapGestureRecognizer(HandleSelectLanguageTap));

            LoginEntry.PropertyChanged += (s, args) =>
            {
                // If the focused login field reports a height under 48, the stack spacing tightens
                // from 20 to 10; losing focus restores 20.
                if (args.PropertyName == "Height" && LoginEntry.Height < 48 && LoginEntry.IsFocused)
                    LoginStack.Spacing = 10;

                if (args.PropertyName == "IsFocused" && !LoginEntry.IsFocused)
                    LoginStack.Spacing = 20;

                if (args.PropertyName == "IsFocused")
                    HandleKeyboardStatus();
            };

            PasswordEntry.PropertyChanged += (s, args) =>
            {
                if (args.PropertyName == "IsFocused")
                {
                    HandleKeyboardStatus();
                    // While the language popup is shown, this field gives up focus as soon as it
                    // gets it.
                    if (LanguagesPopup.IsVisible)
                        PasswordEntry.Unfocus();
                }

            };

            PlateEntry.PropertyChanged += (s, args) =>
            {
                if (args.PropertyName == "IsFocused")
                {
                    HandleKeyboardStatus();
                    if (LanguagesPopup.IsVisible)
                        PlateEntry.Unfocus();
                }
            };

            LanguagesList.ItemSelected += (s, args) =>
            {
                // Clears the currently flagged language, then flags the one whose ShortName
                // matches the tapped cell; First throws if none matches.
                var selectedLang = ViewModel.Languages.FirstOrDefault(l => l.IsSelected);

                if (selectedLang != null)
                    selectedLang.IsSelected = false;

                var shortName = ((LanguageCellViewModel)args.SelectedItem).ShortName;
                var newSelectedLang = ViewModel.Languages.First(l => l.ShortName == shortName);

                newSelectedLang.IsSelected = true;
            };
        }

        void HandleKeyboardStatus()
        {
            // If any of the three entries has focus, the logo and language button are hidden; they
            // return once none is focused.
            var invisible = (LoginEntry.IsFocused || PasswordEntry.IsFocused) || PlateEntry.IsFocused;

            D2GLogo.FadeTo(invisible ? 0 : 1, 500, Easing.SinIn);
            SelectLocaleBtn.IsVisible = !invisible;
            D2GLogo.IsVisible = !invisible;
        }

        void HandleKeyboard(object sender, double height)
        {
            var visible = height > 0;

            // A positive height becomes the bottom margin so content sits above the keyboard; zero
            // or less resets it to 0.
            Content.Margin = new Thickness(0, 0, 0, visible ? height : 0);
        }

        void HandleSelectLanguageTap(View view, object arg)
        {
            LoginStack.IsVisible = !LoginStack.IsVisible;
            LanguagesPopup.IsVisible = !LanguagesPopup.IsVisible;

            // The language button stays hidden while the popup is open and is shown again in
            // HandleApplyLanguageClicked.
            if (LanguagesPopup.IsVisible)
                SelectLocaleBtn.IsVisible = false;
        }

        void HandleApplyLanguageClicked(object sender, System.EventArgs args)
        {
            ViewModel.ApplyLanguageCommand.Execute();

            LoginStack.IsVisible = !LoginStack.IsVisible;
            LanguagesPopup.IsVisible = !LanguagesPopup.IsVisible;
            SelectLocaleBtn.IsVisible = true;       

            // Clearing the name scope lets the second InitializeComponent register the same x:Name
            // elements again; InitializePage then wires events onto the rebuilt views.
            SetValue(Xamarin.Forms.Internals.NameScope.NameScopeProperty, null);
            InitializePage();
        }

        void HandleLogInTap(View view, object arg)
        {
            // Taps are ignored until the view model reports login as available.
            if (!ViewModel.LoginIsAvailable)
                return;

            ViewModel.LoginCommand.Execute();
        }
    }
}

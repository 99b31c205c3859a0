/*
 * Ties a barcode scanner view to the page's lifecycle and to alerts shown over it. On appearing,
 * the page starts the scanner and subscribes to the view model's permission and torch properties.
 * Those subscriptions are kept so they can be disposed on disappearing, when the scanner is also
 * stopped. An alert stops the scanner, and it restarts once the alert goes away. On iOS, a
 * "kboard" message carrying a keyboard height lifts the content above the keyboard.
 */
using System;
using System.Collections.Generic;
using Acx.Forms.Barcode.Pcl;
using GalmeLio.Screens;
using GalmeLio.ViewModels.Boarding;
using GalmeLio.ViewModels.OnTrip;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace GalmeLio.Screens.OnTrip
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [MvxContentPagePresentation(Animated = false)]
    public partial class EnterTicketPage : BaseContentPage<EnterTicketViewModel>
    {
        /// <summary>
        /// Holds the property-change subscriptions made in OnAppearing so that OnDisappearing can
        /// dispose each one.
        /// </summary>
        private List<IDisposable> subscriptions = new List<IDisposable>();

        public EnterTicketPage()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
            {
                MessagingCenter.Subscribe<object, double>(this, "kboard", (s, height) =>
                {
                    // A positive height means the keyboard is showing. A height of 300 gives a
                    // bottom margin of 300 and turns the safe area off, while 0 resets the margin
                    // and restores the safe area.
                    var didIncreaseHeight = height > 0;
                    On<iOS>().SetUseSafeArea(!didIncreaseHeight);
                    Content.Margin = new Thickness(0, 0, 0, didIncreaseHeight ? height : 0);
                });
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            EnableScanner();
            subscriptions.Add(ViewModel.OnPropertyChanged(() => ViewModel.PermissionGranted, isGranted => scanner.IsEnabled = isGranted));
            subscriptions.Add(ViewModel.OnPropertyChanged(() => ViewModel.TorchEnabled, isEnabled =>
            {
                scanner.Torch = isEnabled;
                scanner.OnCameraOpened();
            }));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            subscriptions.ForEach(s => s.Dispose());
            DisableScanner();
        }

        protected override void AlertWillAppearing()
        {
            base.AlertWillAppearing();
            DisableScanner();
        }

        protected override void AlertWasDisappearing()
        {
            base.AlertWasDisappearing();
            EnableScanner();
        }

        private async void EnableScanner()
        {
            // Returns early when the scanner is already on, so an extra call does not restart the
            // preview. Also returns early while camera permission is missing.
            if (scanner.IsEnabled || !ViewModel.PermissionGranted)
            {
                return;
            }

            scanner.IsEnabled = true;
            // Зашита от багов iOS, без этого экран будет белым после перехода с другого экрана
            await Task.Delay(500);
            scanner.PreviewActive = true;
            scanner.Torch = ViewModel.TorchEnabled;
        }

        private void DisableScanner()
        {
            if (!scanner.IsEnabled)
            {
                return;
            }

            // IsEnabled is cleared last, so EnableScanner's guard lets the next call start the
            // scanner again.
            scanner.Torch = false;
            scanner.PreviewActive = false;
            scanner.IsEnabled = false;
        }
    }
}

/*
 * Code-behind for a camera scanner page that keeps the scanner view running only while the page is
 * on screen, no alert is showing and the view model reports permission granted. View-model
 * subscriptions are created on appearing and disposed on disappearing. On iOS the page is shifted
 * above the keyboard.
 */
using MvvmCross.Base;
using GalmeLio.ViewModels.Login;using System.Collections;
using MvvmCross.Forms.Presenters.Attributes;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace GalmeLio.Screens.Login
{
    [MvxContentPagePresentation(Animated = false, NoHistory = true)]
    public partial class SelectShuttlePage : BaseContentPage<SelectShuttleViewModel>
    {
        /// <summary>
        /// Holds subscriptions made in OnAppearing, which OnDisappearing disposes.
        /// </summary>
        List<IDisposable> subscriptions = new List<IDisposable>();
        ToolbarItem manualInputMenuItem;
        ToolbarItem reportIssue;
        readonly Lazy<ToolbarItem> scanMenuItem;

        public SelectShuttlePage()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
                MessagingCenter.Subscribe<object, double>(this, "kboard", (s, height) =>
                {
                    var visible = height > 0;

                    On<iOS>().SetUseSafeArea(!visible);
                    Content.Margin = new Thickness(0, 0, 0, visible ? height : 0);
                });
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            EnableScanner();

            // Tracks later permission and torch changes; each torch change is followed by
            // OnCameraOpened on the scanner.
            subscriptions.Add(ViewModel.OnPropertyChanged(() => ViewModel.PermissionGranted, (isGranted) => scanner.IsEnabled = isGranted));
            subscriptions.Add(ViewModel.OnPropertyChanged(() => ViewModel.TorchEnabled, (isEnabled) =>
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

        /// <summary>
        /// An alert pauses the scanner, which restarts when the alert goes away.
        /// </summary>
        protected override void AlertWillAppearing()
        {
            base.AlertWillAppearing();
            DisableScanner();
        }

        protected override async void AlertWasDisappearing()
        {
            base.AlertWasDisappearing();
            EnableScanner();
        }

        async void EnableScanner()
        {
            // Does nothing if already enabled or permission is missing; preview and torch are
            // switched on 500 ms after enabling.
            if (!scanner.IsEnabled && ViewModel.PermissionGranted)
            {
                scanner.IsEnabled = true;
                await Task.Delay(500);
                scanner.PreviewActive = true;
                scanner.Torch = ViewModel.TorchEnabled;
            }
        }

        void DisableScanner()
        {
            // Torch and preview go off before the view is disabled, the reverse of EnableScanner.
            if (scanner.IsEnabled)
            {
                scanner.Torch = false;
                scanner.PreviewActive = false;
                scanner.IsEnabled = false;
            }
        }
    }
}

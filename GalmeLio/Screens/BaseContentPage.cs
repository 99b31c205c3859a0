/*
 * Base page for the app's screens: it turns on the iOS safe area, sets a white background, blanks
 * the back-button title and binds the page title to the view model. When Content is first set to a
 * Grid while NotificationsEnabled is true, it adds a banner to that grid. The banner slides to a Y
 * offset of 40 or back to 0, driven by connectivity changes and by the beacon service's location
 * stream. Dialog-service alert events are subscribed only while the page is on screen and are
 * forwarded to virtual hooks that subclasses override.
 */
using System;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using GalmeLio.Views;
using MvvmCross;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace GalmeLio.Screens
{
    public class BaseContentPage<T> : MvvmCross.Forms.Views.MvxContentPage<T> where T : class, IMvxViewModel
    {
        /// <summary>
        /// The Content handler reads this value only when Content changes, so it must be true
        /// before the Grid content is assigned, for example from XAML attributes set ahead of the
        /// page body.
        /// </summary>
        public static readonly BindableProperty NotificationsEnabledProperty = BindableProperty.Create(
            propertyName: nameof(NotificationsEnabled),
            returnType: typeof(bool),
            defaultValue: false,
            declaringType: typeof(BaseContentPage<T>),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: NotificationsEnabledChanged);

        protected NotificationView NotificationView { get; set; }

        private readonly IBeaconService beaconService;
        private readonly IDialogService dialogService;
        /// <summary>
        /// The banner counts as shown once it has moved more than 5 units down, which is after a
        /// slide to offset 40 and not at its resting offset of 0.
        /// </summary>
        private bool alertIsDisplayed { get { return NotificationView.TranslationY > 5; } }

        public bool NotificationsEnabled
        {
            get { return (bool)GetValue(NotificationsEnabledProperty); }
            set { SetValue(NotificationsEnabledProperty, value); }
        }

        private bool isFirstInitialization = true;
        public BaseContentPage()
        {
            On<iOS>().SetUseSafeArea(true);


            BackgroundColor = Color.White;
            NavigationPage.SetBackButtonTitle(this, String.Empty);

            // The banner is added at most once, because AddNotificationView clears
            // isFirstInitialization. If the Content is not a Grid, or notifications are off, a
            // later Content change can still add it.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "Content" && isFirstInitialization && Content is Grid mainGrid && NotificationsEnabled)
                {
                    AddNotificationView(mainGrid);
                }
            };

            beaconService = Mvx.IoCProvider.Resolve<IBeaconService>();
            dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
        }

        private void AddNotificationView(Grid grid)
        {
            isFirstInitialization = false;

            // Without internet the banner starts at offset 40 with the connection message.
            // Otherwise it starts at 0 with the GPS message, ready for the location stream to move
            // it.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                NotificationView = new NotificationView
                {
                    Message = Localization.CheckInternetConnection,
                    IconSource = "ProblemMessage_internet.png",
                    TranslationY = 40
                };
            }
            else
            {
                NotificationView = new NotificationView
                {
                    Message = Localization.CheckGPS,
                    IconSource = "ProblemMessage_gps.png"
                };
            }

            // Connectivity events are moved to the main thread before the banner is touched. On
            // loss, the icon and text change before the slide down. On recovery, the slide back to
            // 0 finishes first and only then do they revert to the GPS message.
            Connectivity.ConnectivityChanged += (s, e) =>
            {
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    if (e.NetworkAccess != NetworkAccess.Internet)
                    {
                        NotificationView.IconSource = "ProblemMessage_internet.png";
                        NotificationView.Message = Localization.CheckInternetConnection;
                        await NotificationView.TranslateTo(0, 40, 700, Easing.SinIn);
                    }
                    else
                    {
                        await NotificationView.TranslateTo(0, 0, 700, Easing.SinIn);
                        NotificationView.IconSource = "ProblemMessage_gps.png";
                        NotificationView.Message = Localization.CheckGPS;
                    }
                });
            };

            // While offline, location updates are ignored, so the internet message takes priority
            // over the GPS one. Online, an empty location slides the banner to 40 and a non-empty
            // one returns it to 0.
            beaconService.GetCurrentLocationObservable().Subscribe((location) =>
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet) return;

                if (location.IsEmpty)
                {
                    Device.InvokeOnMainThreadAsync(async () =>
                    {
                        await NotificationView.TranslateTo(0, 40, 700, Easing.SinIn);
                    });
                }
                else
                {
                    Device.InvokeOnMainThreadAsync(async () =>
                    {
                        await NotificationView.TranslateTo(0, 0, 700, Easing.SinIn);
                    });
                }
            });

            // The banner goes into row 0, column 0. It is added after the grid's existing
            // children, so it is drawn above anything else in that cell.
            grid.Children.Add(NotificationView, 0, 0);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The binding is set again on each context change, so Title follows the property named
            // "Title" on whichever view model is current.
            SetBinding(TitleProperty, "Title");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The bar colours are applied on every appearance, so each page that becomes visible
            // restores them when the main page is a NavigationPage.
            var navPage = Xamarin.Forms.Application.Current.MainPage as NavigationPage;

            if (navPage != null)
            {
                navPage.BarTextColor = Color.White;
                navPage.BarBackgroundColor = Color.FromHex("#7CBF4B");
            }

            // These subscriptions pair with the removals in OnDisappearing. Only the visible page
            // gets the hooks, and repeated appearances do not stack duplicate handlers.
            dialogService.AlertWillAppearing += AlertWillAppearing;
            dialogService.AlertWasDisappearing += AlertWasDisappearing;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            dialogService.AlertWillAppearing -= AlertWillAppearing;
            dialogService.AlertWasDisappearing -= AlertWasDisappearing;
        }

        private static void NotificationsEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var contentPage = (BaseContentPage<T>)bindable;
            var notificationView = contentPage.NotificationView;
        }

        /// <summary>
        /// Empty by default; a derived page overrides these two hooks to react before a dialog
        /// alert shows and after it closes.
        /// </summary>
        protected virtual void AlertWillAppearing()
        { }

        protected virtual void AlertWasDisappearing()
        { }
    }
}

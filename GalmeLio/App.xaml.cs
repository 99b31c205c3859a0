/*
 * Tracks analytics when the app goes to and from the background, passes sleep and resume to
 * optional handlers on iOS, and shuts down the Akavache cache on sleep. On start and on every
 * resume it re-runs a location-permission check, but only for a driver whose shuttle is assigned
 * and whose period is selected. That check enables beacons, shows the location onboarding popup
 * once, and then shows or removes the full-screen GPS dialog.
 */
using System;
using System.CodeDom.Compiler;
using Akavache;
using GalmeLio.Core;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using Microsoft.AppCenter.Analytics;
using MvvmCross;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalmeLio
{
    [XamlFilePath("App.xaml")]
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Invoked from OnSleep and OnResume only when running on iOS; while null, nothing extra
        /// runs.
        /// </summary>
        public Action? OnResumeHandler;
        public Action? OnSleepHandler;
        public App() => InitializeComponent();
        /// <summary>
        /// Nothing is awaited here, so the permission check runs in the background while startup
        /// continues.
        /// </summary>
        protected override async void OnStart() => ValidateRequiredPermissions();

        protected override void OnSleep()
        {
            Analytics.TrackEvent(GalmeLio.Core.Constants.Analytics.Events.ToBackground);
            if (Device.RuntimePlatform == Device.iOS)
                OnSleepHandler?.Invoke();
            // Wait blocks the sleep callback until Akavache's shutdown completes, so cached writes
            // are flushed before the process is suspended.
            BlobCache.Shutdown().Wait();
        }

        protected override void OnResume()
        {
            Analytics.TrackEvent(GalmeLio.Core.Constants.Analytics.Events.FromBackground);
            if (Device.RuntimePlatform == Device.iOS)
                OnResumeHandler?.Invoke();
            // Re-checks on every resume because the user may have changed the location permission
            // in system settings while away.
            ValidateRequiredPermissions();
        }

        async void ValidateRequiredPermissions()
        {
            var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            var assigned = await Mvx.IoCProvider.Resolve<IAuthService>().IsShuttleAssigned();
            // Preferences.Get defaults to false, so a missing "periodSelected" key skips the whole
            // check.
            if (assigned && Preferences.Get("periodSelected", false))
            {
                await Mvx.IoCProvider.Resolve<IBeaconService>().EnableBeaconAsync();
                // the first time without the permission: the hint, then the system's request, then this check again
                if (await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>() != PermissionStatus.Granted && !Preferences.ContainsKey("isLocationPermissionRequested"))
                {
                    // Set before navigating, so the popup appears at most once per install; later
                    // passes skip straight to the GPS dialog check.
                    Preferences.Set("isLocationPermissionRequested", true);
                    // Both popup callbacks re-run this method; the first one requests the
                    // permission before doing so, so the result is checked right after the system
                    // prompt.
                    await Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>().Navigate<ViewModels.Popup.LocationOnboardingPopupViewModel, ViewModels.Popup.LocationOnboardingArgs>(new ViewModels.Popup.LocationOnboardingArgs(
                        async () => { await Permissions.RequestAsync<Permissions.LocationWhenInUse>(); ValidateRequiredPermissions(); }, ValidateRequiredPermissions));
                    return;
                }
                // The dialog stays up only while neither Always nor WhenInUse is granted; its
                // button removes it and opens the device settings, and a later pass with
                // permission removes it by its "Problem_gps" key.
                if (await Permissions.CheckStatusAsync<Permissions.LocationAlways>() != PermissionStatus.Granted && await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>() != PermissionStatus.Granted)
                    await dialogService.ShowFullScreenDialog(new FullScreenDialogData("Problem_gps",
                        Localization.EnableGPSAlert,
                        Localization.EnableGPS,
                        async () =>
                        {
                            await dialogService.PopFullScreenDialog("Problem_gps");
                            Mvx.IoCProvider.Resolve<GalmeLio.Core.Services.Platform.Abstraction.IDeviceService>().OpenSettings();
                        }),
                    false);
                else
                    await dialogService.PopFullScreenDialog("Problem_gps");
            }
        }
    }
}

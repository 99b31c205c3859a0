/*
 * Bootstraps the MvvmCross application: starts App Center, clears secure storage on a fresh
 * install, registers the services in the IoC container, applies the current language, and hands
 * first-screen routing to CustomAppStart. Most services are lazy singletons, so each one is built
 * on its first resolve, and only its dependencies must be registered by then. SetupAppStart
 * registers a start view model chosen by shuttle assignment, the period preference and
 * authorization.
 */
using Akavache;
using GalmeLio.Core;
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Models;
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network;
using GalmeLio.Core.Network.Beacon;
using GalmeLio.Core.Network.Trips;
using GalmeLio.Core.Network.Trips.Abstraction;
using GalmeLio.Core.Network.User;
using GalmeLio.Core.Network.User.Abstraction;
using GalmeLio.Core.Services;
using GalmeLio.Core.Services.Base;
using GalmeLio.Core.Services.Base.Abstraction;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Services.Handlers;
using GalmeLio.Core.Services.Localization;
using GalmeLio.Core.Services.Localization.Abstractions;
using GalmeLio.Core.Services.Trips;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Services.User;
using GalmeLio.Core.Services.User.Abstraction;
using GalmeLio.Core.Settings;
using GalmeLio.Core.Settings.Application.User;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using GalmeLio.Core.Settings.Base;
using GalmeLio.Core.Settings.Base.Abstraction;
using GalmeLio.Core.Settings.Network;
using GalmeLio.Core.Settings.Network.User;
using GalmeLio.Core.Settings.Network.User.Abstraction;
using GalmeLio.ViewModels.Trips;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalmeLio
{
    public class CoreApp : MvxApplication
    {
        /// <summary>
        /// Preference key whose absence marks a fresh install.
        /// </summary>
        private string FirstRun = "first_run";
        /// <summary>
        /// Order matters: App Center starts first so failures in later steps are reported, and
        /// ILocalizationService can only be resolved after RegisterServices has registered it.
        /// </summary>
        public override void Initialize()
        {
            InitAppCenter();

            ClearSecureInfoIfNeeded();
            RegisterServices();

            Mvx.IoCProvider.Resolve<ILocalizationService>().SetCurrentLanguage();

            RegisterCustomAppStart<CustomAppStart>();
        }
        /// <summary>
        /// Lazy singletons are built on the first resolve, so the order of registrations only
        /// matters against that first resolve. The two RegisterType entries give a new instance on
        /// each resolve instead.
        /// </summary>
        void RegisterServices()
        {
            #region BaseServices

            // One storage singleton for each model type; consumers share it by asking for
            // IStorage<T>.
            Mvx.LazyConstructAndRegisterSingleton<IStorage<GeoPoint>, Storage<GeoPoint>>();
            Mvx.LazyConstructAndRegisterSingleton<IStorage<CheckInInfo>, Storage<CheckInInfo>>();
            Mvx.LazyConstructAndRegisterSingleton<IStorage<TripModel>, Storage<TripModel>>();
            Mvx.LazyConstructAndRegisterSingleton<IStorage<TripDetails>, Storage<TripDetails>>();
            Mvx.LazyConstructAndRegisterSingleton<IStorage<TransitInfo>, Storage<TransitInfo>>();
            Mvx.LazyConstructAndRegisterSingleton<IStorage<SyncUnit>, Storage<SyncUnit>>();
            Mvx.LazyConstructAndRegisterSingleton<IStorage<PartnerBasesLocation>, Storage<PartnerBasesLocation>>();
            

            #endregion

            #region SettingsRegistration

            Mvx.LazyConstructAndRegisterSingleton<IUserSettings, UserSettings>();
            // Registered under its concrete type, so it has to be resolved by class, not by an
            // interface.
            Mvx.LazyConstructAndRegisterSingleton<BaseNetworkService, BaseNetworkService>();
            Mvx.LazyConstructAndRegisterSingleton<IAuthNetworkService, AuthNetworkService>();
            Mvx.LazyConstructAndRegisterSingleton<IAuthService, AuthService>();

            #endregion

            #region Trip Services

            Mvx.LazyConstructAndRegisterSingleton<ITripService, TripService>();
            Mvx.LazyConstructAndRegisterSingleton<ITripsNetworkService, TripsNetworkService>();

            #endregion

            #region User
            // RegisterType, not a singleton: each resolve creates a new UserNetworkService.
            Mvx.IoCProvider.RegisterType<IUserNetworkService, UserNetworkService>();
            #endregion

            #region TripNetworkServices
            Mvx.LazyConstructAndRegisterSingleton<IOnTripNetworkService, OnTripNetworkService>();
            Mvx.LazyConstructAndRegisterSingleton<IOnTripService, OnTripService>();
            Mvx.LazyConstructAndRegisterSingleton<IShiftEndNetworkService, ShiftEndNetworkService>();
            Mvx.LazyConstructAndRegisterSingleton<IShiftStartNetworkService, ShiftStartNetworkService>();
            Mvx.LazyConstructAndRegisterSingleton<IShiftEndService, ShiftEndService>();
            #endregion

            #region Handlers

            // The handlers are registered under their own classes, so they are resolved by class.
            Mvx.LazyConstructAndRegisterSingleton<StopStatusUnitHandler, StopStatusUnitHandler>();
            Mvx.LazyConstructAndRegisterSingleton<TripStatusUnitHandler, TripStatusUnitHandler>();
            Mvx.LazyConstructAndRegisterSingleton<BoardingUnitHandler, BoardingUnitHandler>();
            Mvx.LazyConstructAndRegisterSingleton<CurrentLocationHandler, CurrentLocationHandler>();
            Mvx.LazyConstructAndRegisterSingleton<RoutePointsHandler, RoutePointsHandler>();
            Mvx.LazyConstructAndRegisterSingleton<ISyncErrorHandler, SyncErrorHandler>();
            
            #endregion

            Mvx.LazyConstructAndRegisterSingleton<ISyncService, SyncService>();
            Mvx.LazyConstructAndRegisterSingleton<IBeaconNetworkService, BeaconNetworkService>();
            Mvx.LazyConstructAndRegisterSingleton<IBeaconService, BeaconService>();
            Mvx.LazyConstructAndRegisterSingleton<ShiftEndRequestHandler, ShiftEndRequestHandler>();
            Mvx.LazyConstructAndRegisterSingleton<ArriveToBaseRequestHandler, ArriveToBaseRequestHandler>();
            Mvx.LazyConstructAndRegisterSingleton<ShiftStartRequestHandler, ShiftStartRequestHandler>();
            // Initialize resolves this service right after RegisterServices returns.
            Mvx.LazyConstructAndRegisterSingleton<ILocalizationService, LocalizationService>();
            

            Mvx.IoCProvider.RegisterType<IUserService, UserService>();
            
        }
        /// <summary>
        /// Assigned shuttle with a "periodSelected" key goes to AllTrips and starts beacons.
        /// Assigned without the key goes to SelectPeriod, an authorized driver goes to
        /// ManualCheckin, and anyone else goes to DriverLogin. IsShuttleAssigned().Result blocks
        /// the caller until the task completes.
        /// </summary>
        void SetupAppStart()
        {
            Mvx.IoCProvider.Resolve<ILocalizationService>().SetCurrentLanguage();
            if (Mvx.IoCProvider.Resolve<IAuthService>().IsShuttleAssigned().Result)
            {
                // ContainsKey counts the key as present whatever its stored value, including
                // false.
                if (Preferences.ContainsKey("periodSelected"))
                {
                    RegisterAppStart<AllTripsViewModel>();
                    // Forget starts beacon enabling without awaiting it, so registration does not
                    // wait on it.
                    Mvx.IoCProvider.Resolve<IBeaconService>().EnableBeaconAsync().Forget();
                }
                else
                    RegisterAppStart<ViewModels.Login.SelectPeriodViewModel>();
            }
            else if (Mvx.IoCProvider.Resolve<IAuthService>().IsAuthorized())
                RegisterAppStart<ViewModels.Login.ManualCheckinViewModel>();
            else
                RegisterAppStart<ViewModels.Login.DriverLoginViewModel>();
        }

        /// <summary>
        /// Preferences are deleted with the app's data, so a missing key means a fresh install. Any
        /// SecureStorage entries that outlived it, such as iOS keychain items, are then wiped.
        /// </summary>
        void ClearSecureInfoIfNeeded()
        {
            if (!Preferences.ContainsKey(FirstRun))
            {
                SecureStorage.RemoveAll();
                // Written only after RemoveAll, so the wipe repeats on later launches only if the
                // preference is gone again.
                Preferences.Set(FirstRun, true);
            }
        }

        void InitAppCenter()
        {

            // Starts App Center with a key for each platform, turning on Analytics (used for the
            // background events in App) and Crashes.
            AppCenter.Start("android=<APP_CENTER_ANDROID_SECRET>;ios=<APP_CENTER_IOS_SECRET>", typeof(Analytics), typeof(Crashes));
            // Returns an empty list, so crash reports are sent without attachments.
            Crashes.GetErrorAttachments = (_) => new System.Collections.Generic.List<ErrorAttachmentLog>
            {
            };
        }
    }
}

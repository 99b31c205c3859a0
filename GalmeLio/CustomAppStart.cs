/*
 * MvvmCross app start that picks the first screen from shuttle assignment, the stored period
 * choice and authorization. On the way to the trip list it also starts beacon enabling.
 */
using GalmeLio.ViewModels.Login;
using GalmeLio.ViewModels.Trips;
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GalmeLio
{
    public class CustomAppStart : MvxAppStart
    {
        private readonly IAuthService authService;
        private readonly IBeaconService beaconService;

        /// <summary>
        /// MvvmCross resolves these services from the IoC container when it constructs the app
        /// start.
        /// </summary>
        public CustomAppStart(IMvxApplication application, IMvxNavigationService navigationService, IAuthService authService, IBeaconService beaconService) : base(application, navigationService)
        {
            this.authService = authService;
            this.beaconService = beaconService;
        }

        /// <summary>The routing of CoreApp.SetupAppStart; "periodSelected" read as a bool (logout sets it false).</summary>
        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            if (await authService.IsShuttleAssigned())
            {
                if (Preferences.Get("periodSelected", false))
                {
                    // Not awaited, so the trip list opens without waiting for beacons to be
                    // enabled.
                    beaconService.EnableBeaconAsync().Forget();
                    await NavigationService.Navigate<AllTripsViewModel>();
                }
                else
                    await NavigationService.Navigate<SelectPeriodViewModel>();
            }
            else if (authService.IsAuthorized())
                await NavigationService.Navigate<ManualCheckinViewModel>();
            else
                await NavigationService.Navigate<DriverLoginViewModel>();
        }
    }
}

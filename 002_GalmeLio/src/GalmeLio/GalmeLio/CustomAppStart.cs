using GalmeLio.ViewModels.Login;
using GalmeLio.ViewModels.Trips;
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace GalmeLio
{
    public class CustomAppStart : MvxAppStart
    {
        private readonly IAuthService authService;
        private readonly IBeaconService beaconService;

        public CustomAppStart(IMvxApplication application, IMvxNavigationService navigationService, IAuthService authService, IBeaconService beaconService) : base(application, navigationService)
        {
            this.authService = authService;
            this.beaconService = beaconService;
        }


    }
}

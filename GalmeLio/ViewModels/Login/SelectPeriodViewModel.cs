/*
 * Lists the driver's vehicle periods from the stored check-in info and records the chosen one.
 * Initialize waits for base initialization, reads the check-in info, and fills Periods with
 * current periods first. Choosing a period sets a preference flag, passes the period to the auth
 * service, and then opens the trip list.
 */
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.ViewModels.Trips;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalmeLio.ViewModels.Login
{
    public class SelectPeriodViewModel : BaseViewModel
    {
        #region FIELDS
        private readonly IShiftEndService startEndShiftService;
        private readonly Core.Settings.Application.User.Abstraction.IAuthService authService;
        private Xamarin.Forms.Command _periodSelectedCommand;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The collection instance is never replaced, so AddRange changes reach the list already
        /// bound to it.
        /// </summary>
        public MvxObservableCollection<VehiclePeriod> Periods { get; set; } = new MvxObservableCollection<VehiclePeriod>();

        #endregion

        #region CONSTRUCTOR

        public SelectPeriodViewModel(IShiftEndService startEndShiftService,
                                     Core.Settings.Application.User.Abstraction.IAuthService authService)
        {
            this.startEndShiftService = startEndShiftService;
            this.authService = authService;
            Title = Localization.ChooseShift;
        }
        #endregion
        #region METHODS

        public override async Task Initialize()
        {
            await base.Initialize();

            var checkInInfo = await authService.GetCheckInAsync();
            if (checkInInfo.VehiclePeriods != null)
                Periods.AddRange(checkInInfo.VehiclePeriods.OrderByDescending(p => p.Current));
        }

        public Xamarin.Forms.Command PeriodSelectedCommand => _periodSelectedCommand ??
           (_periodSelectedCommand = new Command<object>((period) => SingleExecute(() => PeriodSelectedAsync((VehiclePeriod)period))));

        private async Task PeriodSelectedAsync(VehiclePeriod period)
        {
            // The flag is written before the service call is awaited, so it is already set if
            // SelectPeriodAsync fails.
            Preferences.Set("periodSelected", true);
            await authService.SelectPeriodAsync(period);
            await Navigation.Navigate<AllTripsViewModel>();
        }

        #endregion
    }
}

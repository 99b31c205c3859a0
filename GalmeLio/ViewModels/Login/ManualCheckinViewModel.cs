/*
 * Lets a driver check in to a shuttle by typing its number, which is prefilled from the stored
 * license plate. Separate commands switch to scanning or ask to log out. CheckinCommand passes the
 * current ShuttleNumber to the auth service. On success it shows a confirmation built from the
 * returned model and capacity, stores the returned plate and starts the beacon service without
 * awaiting it. Offline failures offer a retry with the same number. Bad requests show the server
 * message, and any other status ends silently.
 */
using GalmeLio.Core.Constants.Analytics;
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Services.User.Abstraction;
using GalmeLio.Core.Settings;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using GalmeLio.ViewModels.Trips;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Commands;
using System;
using System.Threading.Tasks;

namespace GalmeLio.ViewModels.Login
{
    public class ManualCheckinViewModel : BaseViewModel
    {
        #region FIELDS
        private readonly IAuthService authService;
        private readonly IBeaconService beaconService;
        private readonly IUserSettings userSettings;
        private IMvxCommand _switchToScanCommand;
        private IMvxCommand _changeUserCommand;
        private IMvxCommand _checkinCommand;
        #endregion

        #region PROPERTIES

        /// <summary>
        /// UserName and ShuttleNumber are plain auto-properties filled in Initialize; assigning
        /// them raises no change notification.
        /// </summary>
        public string UserName { get; set; }

        public string ShuttleNumber { get; set; }

        public IMvxCommand SwitchToScanCommand => _switchToScanCommand ??
            (_switchToScanCommand = new MvxCommand(async () => await Navigation.Navigate<SelectShuttleViewModel>()));

        public IMvxCommand ChangeUserCommand => _changeUserCommand ??
            (_changeUserCommand = new MvxCommand(async () =>
            {
                await Dialog.ShowDialogAsync(null, Core.Resources.Localization.LogOutQuestion, Core.Resources.Localization.LogOut, async () => await LogOutAsync(), null, () => { });
            }));

        public IMvxCommand CheckinCommand => _checkinCommand ??
            (_checkinCommand = new MvxCommand(() => SingleExecute(() => CheckInAsync(ShuttleNumber))));
        #endregion

        #region CONSTRUCTOR
        public ManualCheckinViewModel(IAuthService authService,
                            IBeaconService beaconService,
                            IUserSettings userSettings)
        {
            this.authService = authService;
            this.beaconService = beaconService;
            this.userSettings = userSettings;
            Title = Core.Resources.Localization.SelectShuttleHeader;
        }

        #endregion

        #region METHODS
        public override Task Initialize()
        {
            // Both values come from settings, so a driver who checked in before sees the last
            // confirmed plate.
            UserName = userSettings.Username;
            ShuttleNumber = userSettings.LicensePlate;
            return base.Initialize();
        }

        private async Task CheckInAsync(string shuttleNumber)
        {
            // A blank number returns at once, with no request, dialog or analytics event.
            if (string.IsNullOrWhiteSpace(shuttleNumber))
                return;

            var checkInResult = await authService.ShuttleCheckInAsync(shuttleNumber);
            if (checkInResult.IsSuccessful)
            {
                Analytics.TrackEvent(Events.DriverCheckinManual_S);
                // Navigation to period selection is handed to the dialog as its OK action; the
                // plate and beacon steps below run once the dialog await returns.
                await Dialog.ShowDialogAsync(Core.Resources.Localization.Confirmation, string.Format(Core.Resources.Localization.ConfirmShuttleFormat, checkInResult.Data.Model, checkInResult.Data.VehicleCapacity), Core.Resources.Localization.Ok,
                    () => Navigation.Navigate<SelectPeriodViewModel>());
                // The plate stored is the one the service returned, not the text the driver typed.
                userSettings.LicensePlate = checkInResult.Data.LicensePlate;
                // The beacon task is not awaited, so check-in finishes without waiting for it.
                beaconService.EnableBeaconAsync().Forget();
            }
            else if (checkInResult.Status == Core.Models.Network.NetworkReponseStatus.NoConnection)
            {
                Analytics.TrackEvent(Events.DriverCheckinManual_OF);
                // Try Again calls CheckInAsync again with the same number, so repeated offline
                // failures keep offering retries.
                await Dialog.ShowDialogAsync(Core.Resources.Localization.Warning, checkInResult.ErrorData.ErrorMessage, Core.Resources.Localization.TryAgain, async () => await CheckInAsync(shuttleNumber));
            }
            else if (checkInResult.Status == Core.Models.Network.NetworkReponseStatus.BadRequest)
            {
                Analytics.TrackEvent(Events.DriverCheckinManual_F);
                // Statuses other than success, NoConnection and BadRequest fall through with no
                // dialog and no analytics event.
                await Dialog.ShowDialogAsync(Core.Resources.Localization.Warning, checkInResult.ErrorData.ErrorMessage, Core.Resources.Localization.Ok, () => { });
            }
        }
        #endregion
    }
}

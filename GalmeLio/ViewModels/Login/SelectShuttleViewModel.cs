/*
 * Drives the camera check-in screen, with a torch toggle, a switch to manual entry and logout.
 * ScanResultCommand sends each barcode through HandleScanResult. That method marks a check-in as
 * running and disables the command until CheckInAsync returns, so scans arriving in between are
 * refused. CheckInAsync follows the manual check-in flow but chooses camera or manual analytics
 * events by IsManualInput. Logout turns the scanner off during the request and turns it back on
 * only if logout fails. Initialize subscribes OnWillNavigate to navigation events, and
 * ViewDisappearing switches scanner and torch off. ValidateRequiredPermissions checks the camera
 * permission and requests it at most once per install, recorded in Preferences. It then shows or
 * removes a full-screen camera dialog.
 */
using Acx.Forms.Barcode.Pcl;
using GalmeLio.Core.Constants.Analytics;
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Services.Platform.Abstraction;
using GalmeLio.Core.Settings;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using MvvmCross;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GalmeLio.ViewModels.Login
{
    public partial class SelectShuttleViewModel : BaseViewModel
    {
        #region FIELDS
        /// <summary>
        /// Read by ScanResultCommand's can-execute; true only while a scanned check-in is awaiting
        /// its result.
        /// </summary>
        private bool isCheckinInProcess = false;
        private readonly IAuthService authService;
        private readonly IBeaconService beaconService;
        private readonly IUserSettings userSettings;
        /// <summary>
        /// Blocks a second permission pass while the request prompt is open, because the async void
        /// method can be entered again during that await.
        /// </summary>
        private bool isCheckingPermission;
        private bool _permissionGranted;
        /// <summary>
        /// Starts as an empty string rather than null, so bindings get text from the start.
        /// </summary>
        private string _shuttleNumber = string.Empty;
        private bool _isManualInput;
        private bool _isScannerEnabled;
        private bool _torchEnabled;
        private IMvxCommand _switchFlashlightCommand;
        private IMvxCommand _switchToManualCommand;
        private IMvxCommand _changeUserCommand;
        private IMvxCommand _scanResultCommand;
        private Xamarin.Forms.Command _logoutCommand;
        #endregion

        #region PROPERTIES

        public bool PermissionGranted
        {
            get { return _permissionGranted; }
            set { SetProperty(ref _permissionGranted, value); }
        }

        public string ShuttleNumber
        {
            get { return _shuttleNumber; }
            set { SetProperty(ref _shuttleNumber, value); }
        }

        public bool IsManualInput
        {
            get { return _isManualInput; }
            set { SetProperty(ref _isManualInput, value); }
        }

        public bool IsScannerEnabled
        {
            get { return _isScannerEnabled; }
            set { SetProperty(ref _isScannerEnabled, value); }
        }

        public bool TorchEnabled
        {
            get { return _torchEnabled; }
            set { SetProperty(ref _torchEnabled, value); }
        }

        public IMvxCommand SwitchFlashlightCommand => _switchFlashlightCommand ??
            (_switchFlashlightCommand = new MvxCommand(async () =>
            {
                // Only flips the torch state; ViewDisappearing forces it back off.
                TorchEnabled = !TorchEnabled;
            }));

        public IMvxCommand SwitchToManualCommand => _switchToManualCommand ??
            (_switchToManualCommand = new MvxCommand(async () => await Navigation.Navigate<ManualCheckinViewModel>()));

        public IMvxCommand ChangeUserCommand => _changeUserCommand ??
            (_changeUserCommand = new MvxCommand(async () =>
            {
                await Dialog.ShowDialogAsync(null, Core.Resources.Localization.LogOutQuestion, Core.Resources.Localization.LogOut, async () => await LogOutAsync(), null, () => { });
            }));

        public IMvxCommand ScanResultCommand => _scanResultCommand ??
            (_scanResultCommand = new MvxCommand<Barcode>(async barCode => await HandleScanResult(barCode.Result), arg => !isCheckinInProcess));

        /// <summary>
        /// Set once in the constructor from settings; it raises no change notification.
        /// </summary>
        public string UserName { get; set; }

        public Xamarin.Forms.Command LogoutCommand => _logoutCommand ??
            (_logoutCommand = new Xamarin.Forms.Command(async () =>
            {
                await Dialog.ShowDialogAsync(null, Core.Resources.Localization.LogOutQuestion, Core.Resources.Localization.LogOut, async () =>
                    {
                        // The scanner is turned off before the logout request so no scan starts a
                        // check-in meanwhile.
                        IsScannerEnabled = false;
                        var logOutResult = await authService.LogOutAsync();
                        if (logOutResult.IsSuccessful)
                        {
                            Analytics.TrackEvent(Events.Logout_S);
                            // After a successful logout the method returns here, leaving the
                            // scanner off while the login screen opens.
                            await Navigation.Navigate<DriverLoginViewModel>();
                            return;
                        }
                        if (logOutResult.Status == Core.Models.Network.NetworkReponseStatus.NoConnection)
                            Analytics.TrackEvent(Events.Logout_OF);
                        else
                            Analytics.TrackEvent(Events.Logout_F);
                        // Reached only when logout failed, so scanning resumes on this screen.
                        IsScannerEnabled = true;
                    }, null, () =>
                     {

                     });
            }));
        #endregion

        #region CONSTRUCTOR

        public SelectShuttleViewModel(IAuthService authService,
                                        IBeaconService beaconService,
                                        IUserSettings userSettings)
        {
            this.authService = authService;
            this.beaconService = beaconService;
            this.userSettings = userSettings;
            Title = Core.Resources.Localization.SelectShuttleHeader;
            UserName = userSettings.Username;
        }
        public override Task Initialize()
        {
            // The handler is attached each time Initialize runs.
            Navigation.WillNavigate += OnWillNavigate;
            return base.Initialize();
        }
        public override void ViewDisappearing()
        {
            // Scanner and torch are both switched off so camera and flash don't stay active after
            // the screen is hidden.
            IsScannerEnabled = false;
            TorchEnabled = false;
            base.ViewDisappearing();
        }
        #endregion

        #region METHODS
        private async Task HandleScanResult(string scanResult)
        {
            isCheckinInProcess = true;
            // The change is raised right after the flag flips, so bindings query can-execute
            // again: true disables scanning, and the later false re-enables it.
            ScanResultCommand.RaiseCanExecuteChanged();
            await CheckInAsync(scanResult);
            isCheckinInProcess = false;
            ScanResultCommand.RaiseCanExecuteChanged();
        }

        private async Task CheckInAsync(string shuttleNumber)
        {
            // Empty or whitespace scan results are ignored without a request.
            if (string.IsNullOrWhiteSpace(shuttleNumber))
                return;

            var checkInResult = await authService.ShuttleCheckInAsync(shuttleNumber);
            if (checkInResult.IsSuccessful)
            {
                if (IsManualInput)
                    Analytics.TrackEvent(Events.DriverCheckinManual_S);
                else
                    Analytics.TrackEvent(Events.DriverCheckinCamera_S);
                // The scanner is stopped before the confirmation dialog so no second scan fires
                // while it is shown; failure paths leave the scanner as it was.
                IsScannerEnabled = false;
                await Dialog.ShowDialogAsync(Core.Resources.Localization.Confirmation,
                    string.Format(Core.Resources.Localization.ConfirmShuttleFormat,
                                  checkInResult.Data.Model,
                                  checkInResult.Data.VehicleCapacity),
                                  Core.Resources.Localization.Ok,
                    () => Navigation.Navigate<SelectPeriodViewModel>());

                // Stores the plate returned by the service, which the manual screen later
                // prefills.
                userSettings.LicensePlate = checkInResult.Data.LicensePlate;
                beaconService.EnableBeaconAsync().Forget();
            }
            else if (checkInResult.Status == Core.Models.Network.NetworkReponseStatus.NoConnection)
            {
                if (IsManualInput)
                    Analytics.TrackEvent(Events.DriverCheckinManual_OF);
                else
                    Analytics.TrackEvent(Events.DriverCheckinCamera_OF);
                // Try Again reruns the check-in with the same scanned number.
                await Dialog.ShowDialogAsync(Core.Resources.Localization.Warning, checkInResult.ErrorData.ErrorMessage, Core.Resources.Localization.TryAgain, async () => await CheckInAsync(shuttleNumber));
            }
            else if (checkInResult.Status == Core.Models.Network.NetworkReponseStatus.BadRequest)
            {
                if (IsManualInput)
                    Analytics.TrackEvent(Events.DriverCheckinManual_F);
                else
                    Analytics.TrackEvent(Events.DriverCheckinCamera_F);
                // Other statuses end silently, as in the manual flow.
                await Dialog.ShowDialogAsync(Core.Resources.Localization.Warning, checkInResult.ErrorData.ErrorMessage, Core.Resources.Localization.Ok, () => { });
            }
        }

        private async void ValidateRequiredPermissions()
        {
            if (!isCheckingPermission)
            {
                // The status is checked first, so PermissionGranted reflects the device state even
                // when no request is made.
                var cameraStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
                PermissionGranted = PermissionStatus.Granted == cameraStatus;
                // The request prompt appears only while this preference key is absent; later calls
                // only check status.
                if (!Preferences.ContainsKey("isCameraPermissionRequested"))
                {
                    isCheckingPermission = true;
                    var status = await Permissions.RequestAsync<Permissions.Camera>();
                    PermissionGranted = PermissionStatus.Granted == status;
                    isCheckingPermission = false;
                    // The key is written after the prompt returns, whatever the answer.
                    Preferences.Set("isCameraPermissionRequested", true);
                }

                // Both buttons first pop the dialog by its "Problem_camera" tag, then open device
                // settings or go to manual check-in.
                var dialogData = new Core.Settings.Application.Platform.Abstraction.FullScreenDialogData(
                    "Problem_camera",
                    Localization.EnableСameraAlert,
                    Localization.EnableСamera,
                    async () => { await Dialog.PopFullScreenDialog("Problem_camera"); Mvx.IoCProvider.Resolve<IDeviceService>().OpenSettings(); },
                    Localization.ContinueWithoutCamera,
                    async () => { await Dialog.PopFullScreenDialog("Problem_camera"); SwitchToManualCommand.Execute(); });
                // When permission is granted the dialog is popped, so one left from an earlier
                // pass closes once the camera is allowed.
                if (!PermissionGranted)
                    await Dialog.ShowFullScreenDialog(dialogData, false);
                else
                    await Dialog.PopFullScreenDialog("Problem_camera");
            }
        }
        #endregion
    }
}

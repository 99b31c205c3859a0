/*
 * Boards a passenger on a trip using a ticket number that comes from a barcode scan or is typed,
 * sending it with the trip id to IOnTripService.BoardPassengers. Prepare takes the trip id and
 * first booking from the TripDetails parameter. The scan and typed-entry commands both lead into
 * ProcessBoarding, which is guarded by IsBusy and either closes the view with a success dialog or
 * offers a retry. Camera permission is requested from the system once per install, tracked by a
 * Preferences key; while it is denied, a full-screen overlay offers the device settings or manual
 * entry. Switching to manual entry replaces this view with ManualEnterTicketViewModel for the same
 * trip.
 */
using GalmeLio.Core.Constants;
using GalmeLio.Core.Constants.Analytics;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Platform.Abstraction;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using GalmeLio.Extensions;
using Microsoft.AppCenter.Analytics;
using MvvmCross;
using MvvmCross.Commands;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalmeLio.ViewModels.Boarding
{
    public partial class EnterTicketViewModel : BaseViewModel<TripDetails, bool?>
    {
        private readonly IOnTripService onTripService;
        private TripDetails tripDetails;
        private string tripId;
        /// <summary>
        /// True only while the system camera prompt is being awaited.
        /// </summary>
        private bool isCheckingPermission = false;

        public Booking Booking { get; set; }
        private bool _permissionGranted;
        public bool PermissionGranted
        {
            get => _permissionGranted;
            set => SetProperty(ref _permissionGranted, value);
        }

        private string _ticketNumber = string.Empty;
        public string TicketNumber
        {
            get => _ticketNumber;
            set => SetProperty(ref _ticketNumber, value);
        }

        private bool _isManualInput;
        public bool IsManualInput
        {
            get => _isManualInput;
            set => SetProperty(ref _isManualInput, value);
        }

        private bool _isScannerEnabled;
        public bool IsScannerEnabled
        {
            get => _isScannerEnabled;
            set => SetProperty(ref _isScannerEnabled, value);
        }

        private bool _torchEnabled;
        public bool TorchEnabled
        {
            get => _torchEnabled;
            set => SetProperty(ref _torchEnabled, value);
        }

        /// <summary>
        /// Set while the camera overlay is shown; combined with isCheckingPermission, it decides
        /// whether ValidateRequiredPermissions does anything.
        /// </summary>
        private bool isPermissionOverlayDisplayed = false;

        private IMvxCommand _switchToManualCommand;
        /// <summary>
        /// Replaces this view instead of stacking a new one and hands over the same trip.
        /// </summary>
        public IMvxCommand SwitchToManualCommand => _switchToManualCommand ??= new MvxCommand(async () =>
        {
            await Navigation.ReplaceAsync<ManualEnterTicketViewModel, TripDetails>(tripDetails);
        });

        private IMvxCommand _switchFlashlightCommand;
        public IMvxCommand SwitchFlashlightCommand => _switchFlashlightCommand ??= new MvxCommand(async () =>
        {
            TorchEnabled = !TorchEnabled;
        });

        Command _scanResultCommand;
        /// <summary>
        /// The decoded barcode text is boarded with isManual false, which selects the scan
        /// analytics events.
        /// </summary>
        public Command ScanResultCommand => _scanResultCommand ??= new Command<Acx.Forms.Barcode.Pcl.Barcode>(
                async barCode => await ProcessBoarding(barCode.Result, false));

        Command _enteringCompleteCommand;
        /// <summary>
        /// Reads _ticketNumber when the command runs and flags the attempt as manual for analytics.
        /// </summary>
        public Command EnteringCompleteCommand => _enteringCompleteCommand ??= new Command(
                () => SingleExecute(() => ProcessBoarding(_ticketNumber, true)));

        public EnterTicketViewModel(IOnTripService onTripService)
        {
            this.onTripService = onTripService;
            Title = Localization.ScanBooking;
        }

        public override void Prepare(TripDetails parameter)
        {
            base.Prepare(parameter);
            tripDetails = parameter;
            tripId = parameter.Id;
            // The trip must have at least one booking, because First throws on an empty sequence.
            Booking = parameter.Bookings.First();
        }

        public override Task Initialize()
        {
            Navigation.WillNavigate += OnWillNavigate;
            return base.Initialize();
        }

        public override void ViewDisappearing()
        {
            // Clears both bound flags when the view goes away, so neither stays on after it is
            // hidden.
            IsScannerEnabled = false;
            TorchEnabled = false;
            base.ViewDisappearing();
        }

        private async Task ProcessBoarding(string ticket, bool isManual)
        {
            // Does nothing while another boarding is in flight or the ticket is empty or
            // whitespace; for example, a scan that yields "  " is ignored.
            if (IsBusy || string.IsNullOrWhiteSpace(ticket)) return;
            IsBusy = true;
            var boardingResult = await onTripService.BoardPassengers(tripId, ticket);
            if (boardingResult.IsSuccessful)
            {
                Analytics.TrackEvent(isManual ? Events.BoardingManual_S : Events.BoardingScan_S);
                // Disables the scanner before closing, so no further scan result starts another
                // boarding.
                IsScannerEnabled = false;
                await Navigation.Close(this);
                // Waits half a second after closing before showing the success dialog.
                await Task.Delay(500);
                await Dialog.ShowDialogAsync(Localization.BoardedSuccessfully, string.Empty);
            }
            else
            {
                Analytics.TrackEvent(isManual ? Events.BoardingManual_F : Events.BoardingScan_F);
                // Try again calls ProcessBoarding again with the same ticket and mode; that call
                // returns at once unless IsBusy has been cleared by then.
                await Dialog.ShowDialogAsync(Localization.Warning, boardingResult.ErrorData?.ErrorMessage,
                    Localization.TryAgain, async () => await ProcessBoarding(ticket, isManual), null, () => { });
            }

            IsBusy = false;
        }

        private async void ValidateRequiredPermissions()
        {
            // Equivalent to !(isCheckingPermission && isPermissionOverlayDisplayed), so the body
            // is skipped only while a prompt is pending and the overlay is showing at the same
            // time.
            if (!isCheckingPermission || !isPermissionOverlayDisplayed)
            {
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                PermissionGranted = PermissionStatus.Granted == status;

                // The system prompt appears only on the first run; after the key is stored, later
                // calls only read the current status.
                if (!Preferences.ContainsKey("isCameraPermissionRequested"))
                {
                    isCheckingPermission = true;
                    var newStatus = await Permissions.RequestAsync<Permissions.Camera>();
                    PermissionGranted = newStatus == PermissionStatus.Granted;
                    isCheckingPermission = false;
                    Preferences.Set("isCameraPermissionRequested", true);
                }

                // The overlay is keyed "Problem_camera" so it can be popped by the same id; its
                // buttons either open the device settings or switch to manual entry.
                var dialogData = new FullScreenDialogData(
                    "Problem_camera",
                    Localization.EnableСameraAlert,
                    Localization.EnableСamera,
                    async () =>
                    {
                        await Dialog.PopFullScreenDialog("Problem_camera");
                        Mvx.IoCProvider.Resolve<IDeviceService>().OpenSettings();
                    },
                    Localization.ContinueWithoutCamera,
                    async () =>
                    {
                        await Dialog.PopFullScreenDialog("Problem_camera");
                        SwitchToManualCommand.Execute();
                    }
                );

                // A denied permission shows the overlay, while a granted one pops any overlay left
                // from an earlier denial.
                if (!PermissionGranted)
                {
                    isPermissionOverlayDisplayed = true;
                    await Dialog.ShowFullScreenDialog(dialogData, false);
                }
                else
                {
                    isPermissionOverlayDisplayed = false;
                    await Dialog.PopFullScreenDialog("Problem_camera");
                }
            }
        }
    }
}

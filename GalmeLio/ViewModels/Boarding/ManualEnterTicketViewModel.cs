/*
 * Typed counterpart of the scanning view: it boards the entered ticket number against the trip
 * passed as the TripDetails parameter and can swap back to EnterTicketViewModel for the same trip.
 * ProcessBoarding follows the scanning version, but it always logs the manual analytics events and
 * has no scanner or torch state.
 */
using GalmeLio.Core.Constants;
using GalmeLio.Core.Constants.Analytics;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Extensions;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Commands;
using System.Linq;
using System.Threading.Tasks;

namespace GalmeLio.ViewModels.Boarding
{
    public class ManualEnterTicketViewModel : BaseViewModel<TripDetails, bool?>
    {
        private readonly IOnTripService onTripService;
        private TripDetails tripDetails;
        private string tripId;

        public Booking Booking { get; set; }

        private string _ticketNumber = string.Empty;
        public string TicketNumber
        {
            get => _ticketNumber;
            set => SetProperty(ref _ticketNumber, value);
        }

        private IMvxCommand _switchToScanCommand;
        /// <summary>
        /// Replaces this view with the scanning one rather than pushing it on top.
        /// </summary>
        public IMvxCommand SwitchToScanCommand => _switchToScanCommand ??= new MvxCommand(async () =>
        {
            await Navigation.ReplaceAsync<EnterTicketViewModel, TripDetails>(tripDetails);
        });

        private IMvxCommand _enteringCompleteCommand;
        public IMvxCommand EnteringCompleteCommand => _enteringCompleteCommand ??= new MvxCommand(() =>
        {
            // TicketNumber is read when the command runs, so the latest typed text is used.
            SingleExecute(() => ProcessBoarding(TicketNumber));
        });

        public ManualEnterTicketViewModel(IOnTripService onTripService)
        {
            this.onTripService = onTripService;
            Title = Localization.EnterBooking;
        }

        public override void Prepare(TripDetails parameter)
        {
            base.Prepare(parameter);
            tripDetails = parameter;
            tripId = parameter.Id;
            // The trip must contain at least one booking, or First throws.
            Booking = parameter.Bookings.First();
        }

        private async Task ProcessBoarding(string ticket)
        {
            // Blank input or a boarding already in progress makes this return without calling the
            // service.
            if (IsBusy || string.IsNullOrWhiteSpace(ticket)) return;
            IsBusy = true;
            var boardingResult = await onTripService.BoardPassengers(tripId, ticket);
            if (boardingResult.IsSuccessful)
            {
                Analytics.TrackEvent(Events.BoardingManual_S);
                await Navigation.Close(this);
                await Task.Delay(500);
                await Dialog.ShowDialogAsync(Localization.BoardedSuccessfully, string.Empty);
            }
            else
            {
                Analytics.TrackEvent(Events.BoardingManual_F);
                // Retry re-enters with the same ticket and only proceeds if IsBusy has been
                // cleared by then.
                await Dialog.ShowDialogAsync(Localization.Warning, boardingResult.ErrorData?.ErrorMessage,
                    Localization.TryAgain, async () => await ProcessBoarding(ticket), null, () => { });
            }

            // Cleared after either outcome, so a new ticket can be submitted.
            IsBusy = false;
        }
    }
}

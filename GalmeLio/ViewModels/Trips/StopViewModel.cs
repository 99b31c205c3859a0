/*
 * Drives the screen for the current stop of an active trip. When the view appears, it loads the
 * stop from the on-trip service, shows already completed bookings as boarded, fetches trip details
 * if none were passed in, and sets the title, booking list, countdown and map pin. A 15-second
 * timer then keeps the time left until departure up to date. The depart command first blocks
 * departures that are too early. It then marks every unboarded booking as NoShow and either
 * completes the whole trip or reports the stop departure, asking for confirmation where the cancel
 * choice puts the saved statuses back. The other commands navigate to the ticket screens and pass
 * TripDetails along.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using GalmeLio.Core.Constants;
using GalmeLio.Core.Constants.Analytics;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.ViewModels.Boarding;
using GalmeLio.ViewModels.OnTrip;
using GalmeLio.ViewModels.Popup;
using GalmeLio.Views;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace GalmeLio.ViewModels.Trips
{
    public class StopViewModel : BaseViewModel<TripDetails, object>
    {
        private readonly IOnTripService onTripService;
        private readonly ITripService tripService;
        /// <summary>
        /// Set only in ViewAppeared and read by GetLeftTime and SetTitle, so both need the stop
        /// info to be loaded first.
        /// </summary>
        private TransitInfo stopInfo;

        /// <summary>
        /// Sums adults plus infants over the bookings that are not Boarded; for example, unboarded
        /// bookings of 2+1 and 1+0 give 4. Because it is computed, ViewAppeared raises its change
        /// by hand.
        /// </summary>
        public long UnboardedPassengersCount => Bookings.Where(b => b.BookingStatus != BookingStatus.Boarded).Select(b => b.AdultCount + b.InfantCount).Sum();

        

        /// <summary>
        /// True when every stop booking was Completed, Cancelled or NoShow before Completed was
        /// mapped to Boarded; CompleteTrip then skips reporting departure.
        /// </summary>
        private bool bookingsAreCompleted;

        public StopViewModel(
            IOnTripService onTripService,
            ITripService tripService)
        {
            this.onTripService = onTripService;
            this.tripService = tripService;
            Title = Localization.BoardingTitle;
        }

        public override void Prepare(TripDetails parameter)
        {
            base.Prepare(parameter);
            
            // A caller may pass details with a null Id; ViewAppeared then fetches them by the
            // stop's TripId.
            TripDetails = parameter;
            
           
        }

        private bool _isBoarding;
        public bool IsBoarding
        {
            get => _isBoarding;
            set => SetProperty(ref _isBoarding, value);
        }

        private bool _isLastStop;
        public bool IsLastStop
        {
            get => _isLastStop;
            set => SetProperty(ref _isLastStop, value);
        }

        private TimeSpan _leftTime;
        public TimeSpan LeftTime
        {
            get => _leftTime;
            set => SetProperty(ref _leftTime, value);
        }

        private bool _canDepart;
        public bool CanDepart
        {
            get => _canDepart;
            set => SetProperty(ref _canDepart, value);
        }

        public MvxObservableCollection<Booking> Bookings { get; set; } = new MvxObservableCollection<Booking>();

        private TripDetails _tripDetails = new TripDetails();
        public TripDetails TripDetails
        {
            get => _tripDetails;
            set => SetProperty(ref _tripDetails, value);
        }

        /// <summary>
        /// Sets CanDepart as a side effect. Once the allowed time has passed it returns 1 ms
        /// instead of zero or a negative span. Example: allowed at 10:30, now 10:05, so it returns
        /// 25 minutes and CanDepart is false.
        /// </summary>
        private TimeSpan GetLeftTime()
        {
            var allowedTime = stopInfo.AllowableDepartureTime;
            CanDepart = allowedTime <= DateTimeOffset.UtcNow;
            return CanDepart ? TimeSpan.FromMilliseconds(1) : allowedTime - DateTime.UtcNow;
        }

        private List<CustomMapMarker> _markers;
        public List<CustomMapMarker> Markers
        {
            get => _markers;
            set => SetProperty(ref _markers, value);
        }

        CustomMapMarker StopToPin(Stop stop)
        {
            
            // Coordinates are strings parsed with the invariant culture, so '.' is the decimal
            // separator on any device locale. Stops with a BookingId become Halt pins, others
            // Airport. On G2D trips the label is the stop number minus one, so stop 3 shows 2.
            return new CustomMapMarker(Guid.Empty, new Point(double.Parse(stop.StopLatitude, System.Globalization.CultureInfo.InvariantCulture), double.Parse(stop.StopLongitude, System.Globalization.CultureInfo.InvariantCulture)),
                stop.BookingId.HasValue ? DestinationPoint.Halt : DestinationPoint.Airport, false, (int) stop.StopNumber - (TripDetails.TripType == TripType.G2D ? 1 : 0));
        }

        private Command departCommand;

        /// <summary>
        /// Created on first access, and each run goes through SingleExecute.
        /// </summary>
        public Command DepartCommand =>
            departCommand ?? (departCommand = new Command(() => SingleExecute(ReportDepartureAsync)));

        private Command scanCommand;

        public Command ScanCommand =>
            scanCommand ?? (scanCommand = new Command(() => SingleExecute(ScanAsync)));

        private async Task ScanAsync()
        {
            await Navigation.Navigate<EnterTicketViewModel, TripDetails>(TripDetails);
        }

        private IMvxAsyncCommand<Booking> openBookingInfoCommand;
        public IMvxAsyncCommand<Booking> OpenBookingInfoCommand =>
            openBookingInfoCommand ?? (openBookingInfoCommand = new MvxAsyncCommand<Booking>(OpenBookingInfo));

        async Task OpenBookingInfo(Booking booking)
        {
            await Navigation.Navigate<TicketInfoViewModel, TicketInfoParameter, object>(new TicketInfoParameter 
            {
                TripDetails=TripDetails,
                Booking = booking
            });
        }

        private async Task ReportDepartureAsync()
        {
            // Early departure is refused only when this is not the last stop, the allowed time has
            // not passed and some booking is still Assigned.
            if (!IsLastStop && !CanDepart && Bookings.Any(b=>b.BookingStatus == BookingStatus.Assigned))
            {
                Analytics.TrackEvent(Events.ReportDeparture_F);
                string leftTimeMsg = "";
                // Rounds minutes up by adding one, and 59 minutes rolls into the next hour: 1h59m
                // shows "2h 0min", 0h59m shows "1h 0min", 0h12m shows "13min".
                if ((int)LeftTime.TotalHours > 0 || LeftTime.Minutes == 59)
                    leftTimeMsg += $"{(LeftTime.Minutes==59 ?(int)LeftTime.TotalHours+1: (int)LeftTime.TotalHours)}h ";
                leftTimeMsg += $"{(LeftTime.Minutes == 59 ? 0 : LeftTime.Minutes + 1)}min";
                await Dialog.ShowDialogAsync("", string.Format(Localization.DepartTooEarly, leftTimeMsg),
                    Localization.Ok,
                    () =>
                    {
                    });
                return;
            }
            // Snapshot of each distinct booking's status across both lists, taken before they are
            // set to NoShow, so that restoreStatuses can undo the change when a dialog is
            // cancelled.
            var statuses = Bookings.Concat(TripDetails.Bookings).Distinct().ToDictionary(b => b, b => b.BookingStatus);
            void restoreStatuses() => statuses.ToList().ForEach(s => s.Key.BookingStatus = s.Value);
            Bookings.ToList().ForEach(t =>
            {
                if (t.BookingStatus != BookingStatus.Boarded)
                {
                    Analytics.TrackEvent(Events.WithoutBooking);
                    t.BookingStatus = BookingStatus.NoShow;
                    // The trip-level list is matched by BookingId, because its objects may differ
                    // from the stop's; if no match is found, only the stop booking changes.
                    var tripBooking = TripDetails.Bookings.FirstOrDefault(k => k.BookingId == t.BookingId);
                    if (tripBooking!= null)
                        tripBooking.BookingStatus = BookingStatus.NoShow;
                }
            });
            // At the last stop the trip completes without any confirmation.
            if (IsLastStop)
            {
                await CompleteTrip();
                return;
            }
            // If every trip booking is now NoShow, confirming ends the whole trip instead of just
            // this stop.
            if (TripDetails.Bookings.All(b => b.BookingStatus == BookingStatus.NoShow))
            {
                await Dialog.ShowDialogAsync("", string.Format(Localization.DepartWithoutPassengers, UnboardedPassengersCount), 
                    Localization.Confirm,
                    async () => await CompleteTrip(), Localization.Cancel, restoreStatuses);
                return;
            }
            // If all stop bookings are boarded, the stop completes with no dialog.
            if (Bookings.All(b=>b.BookingStatus == BookingStatus.Boarded))
            {
                await CompleteStop();
            }
            else
            {
                await Dialog.ShowDialogAsync("", string.Format(Localization.DepartWithoutPassengers, UnboardedPassengersCount),
                    Localization.Confirm,
                    async () => await CompleteStop(), Localization.Cancel, restoreStatuses);
            }
            
        }

        /// <summary>
        /// When bookings are still open, departure is reported first and the trip completes only if
        /// that call returns a result. Any open modal is then popped before navigating to
        /// SyncTripViewModel on the main thread.
        /// </summary>
        private async Task CompleteTrip()
        {
            IsBusy = true;
            if (!bookingsAreCompleted)
            {
                var result = await onTripService.ReportDepartureAsync();
                if (result != null)
                    await onTripService.CompleteTripAsync();
            }
            else
            {
                await onTripService.CompleteTripAsync();
            }

            if (Application.Current.MainPage.Navigation.ModalStack.Any())
                await Application.Current.MainPage.Navigation.PopModalAsync();

            await InvokeOnMainThreadAsync(() =>
                Navigation.Navigate<SyncTripViewModel>());
            IsBusy = false;
        }

        private async Task CompleteStop()
        {
            IsBusy = true;
            // On success it logs an event and moves on to InTransitViewModel. On failure the event
            // distinguishes a lost connection, and the dialog's TryAgain calls this method again.
            // A null result shows nothing and just clears IsBusy.
            var departureResult = await onTripService.ReportDepartureAsync(executeOnline: false);
            if (departureResult != null)
                if (departureResult.IsSuccessful)
                {
                    Analytics.TrackEvent(Events.ReportDeparture_S);
                    await InvokeOnMainThreadAsync(() =>
                        Navigation.Navigate<InTransitViewModel, TripDetails>(TripDetails));
                }
                else
                {
                    if (departureResult.Status == Core.Models.Network.NetworkReponseStatus.NoConnection)
                        Analytics.TrackEvent(Events.ReportDeparture_OF);
                    else
                        Analytics.TrackEvent(Events.ReportDeparture_F);
                    await Dialog.ShowDialogAsync(
                    Localization.Warning,
                    departureResult.Status == Core.Models.Network.NetworkReponseStatus.NoConnection ? Localization.NoConnection : departureResult.ErrorData.ErrorMessage,
                        Localization.TryAgain,
                        async ()=> await CompleteStop(),null, () => { });
                }

            IsBusy = false;
        }

        /// <summary>
        /// Each appearance reloads the stop, so the statuses and pin are rebuilt from the service
        /// every time.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            stopInfo = await onTripService.GetCurrentStopInfoAsync();
            if (stopInfo != null)
            {
                // Computed before the mapping below, because once Completed is turned into Boarded
                // it could no longer be told apart.
                bookingsAreCompleted = stopInfo.Bookings.All(b =>
                    (b.BookingStatus == BookingStatus.Completed ||
                     b.BookingStatus == BookingStatus.Cancelled ||
                     b.BookingStatus == BookingStatus.NoShow));
                stopInfo.Bookings = stopInfo.Bookings.Select(b =>
                    { 
                        // Completed bookings appear as Boarded, so the departure logic treats them
                        // as on board.
                        if (b.BookingStatus == BookingStatus.Completed)
                            b.BookingStatus = BookingStatus.Boarded;
                        return b;
                    }).ToList();
                if (TripDetails.Id == null)
                {
                    var info = await tripService.GetTripDetailsAsync(stopInfo.TripId.ToString());
                    if (info.IsSuccessful)
                        TripDetails = info.Data;
                }

                // Stop numbers start at zero: with 4 stops, stop 3 is the last.
                IsLastStop = stopInfo.StopNumber == stopInfo.StopsCount - 1;
                SetTitle();
                // At the last stop only boarded passengers are listed, since it is a drop-off.
                Bookings.ReplaceWith(IsLastStop ? stopInfo.Bookings.Where(b => b.BookingStatus == BookingStatus.Boarded) : stopInfo.Bookings);

                LeftTime = GetLeftTime();
                // The timer starts only if more than a second remains; GetLeftTime returns 1 ms
                // once departure is allowed, so a stop that can already depart starts no timer.
                // The subscription goes into DisposableContainer.
                if (LeftTime.TotalSeconds > 1)
                    DisposableContainer.Add(Observable.Interval(TimeSpan.FromSeconds(15))
                        .Subscribe(_ => LeftTime = GetLeftTime()));

                var pin = StopToPin(stopInfo.Stop);
                Markers = new List<CustomMapMarker>{pin};

                // && binds tighter than ||: D2G trips board at every stop but the last, and G2D
                // trips board only at stop 0.
                IsBoarding = TripDetails.TripType == TripType.D2G && !IsLastStop || TripDetails.TripType == TripType.G2D && stopInfo?.StopNumber == 0;
                await RaisePropertyChanged(() => UnboardedPassengersCount);
            }
        }

        

        private void SetTitle()
        {
            if (TripDetails.TripType == TripType.D2G)
            {
                // The count leaves out the final stop. With 5 stops, D2G stop 0 reads 1 of 4; on
                // G2D, stop 2 reads drop-off 2 of 4.
                Title = IsLastStop ? Localization.DropOffTitle : string.Format(Localization.BoardingTitleFormat, stopInfo.StopNumber + 1, stopInfo.StopsCount - 1);
            }
            else
            {
                Title = stopInfo.StopNumber == 0 ? Localization.BoardingTitle : string.Format(Localization.DropOffTitleFormat, stopInfo.StopNumber, stopInfo.StopsCount - 1);
            }
        }
    }
}

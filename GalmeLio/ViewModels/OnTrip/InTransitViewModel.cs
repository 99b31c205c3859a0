/*
 * Drives the screen shown while heading to the current stop. Initialize loads the current stop
 * info from IOnTripService and then the full trip details from ITripService by that trip id,
 * keeping the previous TripDetails if no data comes back. From these it builds one map marker per
 * stop, a Booking that totals the passenger counts of the stop's bookings, and the number of
 * bookings that have comments. Commands offer turn-by-turn navigation to the stop in Waze or
 * TomTom, with a store-page fallback, along with pin and comment dialogs. Reporting arrival calls
 * IOnTripService and moves on to StopViewModel with the same trip.
 */
using GalmeLio.Core.Constants;
using GalmeLio.Core.Constants.Analytics;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Platform.Abstraction;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using GalmeLio.ViewModels.Popup;
using GalmeLio.ViewModels.Trips;
using GalmeLio.Views;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalmeLio.ViewModels.OnTrip
{
    public class InTransitViewModel : BaseViewModel<TripDetails, object>
    {
        private readonly ITripService tripService;
        private readonly IOnTripService onTripService;
        private readonly INavigatorService navigatorService;
        private readonly IMarketService marketService;
        private Stop _stop;
        private Booking _booking;
        private List<CustomMapMarker> _markers;
        private int _commentsCount;
        private IMvxCommand _reportArrivalCommand;
        private IMvxCommand _navigateCommand;
        private IMvxCommand<CustomMapMarker> _showPinDetailsCommand;
        private IMvxCommand _showCommentsCommand;
        /// <summary>
        /// Starts as an empty instance, so members can be read before Initialize and serve as the
        /// fallback when the service returns null data.
        /// </summary>
        private TripDetails _tripDetails = new TripDetails();

        public Stop Stop
        {
            get => _stop;
            set => SetProperty(ref _stop, value);
        }

        public Booking Booking
        {
            get => _booking;
            set => SetProperty(ref _booking, value);
        }

        public TripDetails TripDetails
        {
            get => _tripDetails;
            set
            {
                SetProperty(ref _tripDetails, value);
            }
        }

        public List<CustomMapMarker> Markers
        {
            get => _markers;
            set => SetProperty(ref _markers, value);
        }

        public int CommentsCount
        {
            get => _commentsCount;
            set => SetProperty(ref _commentsCount, value);
        }

        public IMvxCommand ReportArrivalCommand =>
            _reportArrivalCommand ??= new MvxCommand(() => SingleExecute(ReportArrivalAsync));

        /// <summary>
        /// Coordinates are parsed with the invariant culture, so "51.5" parses the same under any
        /// device locale.
        /// </summary>
        public IMvxCommand NavigateCommand =>
            _navigateCommand ??= new MvxCommand(() =>
                Dialog.ShowActionSheetAsync(String.Empty, Localization.SelectNavigator,
                    new List<DialogOption>
                    {
                        new DialogOption("Waze", () =>
                        {
                            if (navigatorService.IsNavigatorAvailable(Navigator.Waze))
                            {
                                navigatorService.Navigate(Navigator.Waze,
                                    double.Parse(Stop.StopLatitude, CultureInfo.InvariantCulture),
                                    double.Parse(Stop.StopLongitude, CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                Analytics.TrackEvent(Events.ShowNavigator_F);
                                // Android gets the Play Market label, and every other platform
                                // gets the App Store label.
                                string marketName = Device.RuntimePlatform == Device.Android ? Localization.PlayMarket : Localization.AppStore;

                                Dialog.ShowDialogAsync(String.Empty, Localization.WazeNotFound, 
                                    marketName,
                                    () => marketService.OpenMarketPage(ApplicationName.Waze), 
                                    Localization.Cancel, 
                                    () => { });
                            }
                            // The option expects a Task; this branch has nothing to await, so it
                            // returns a completed one.
                            return Task.FromResult(true);
                        }, true),
                        new DialogOption("TomTom", async () =>
                        {
                            // A local function lets the direct launch and the hint screen share
                            // the same launch, with coordinates parsed only when it is invoked.
                            void OpenTomTom() => navigatorService.Navigate(Navigator.TomTom,
                                double.Parse(Stop.StopLatitude, CultureInfo.InvariantCulture),
                                double.Parse(Stop.StopLongitude, CultureInfo.InvariantCulture));

                            if (!navigatorService.IsNavigatorAvailable(Navigator.TomTom))
                            {
                                Analytics.TrackEvent(Events.ShowNavigator_F);
                                string marketName = Device.RuntimePlatform == Device.Android ? Localization.PlayMarket : Localization.AppStore;

                                await Dialog.ShowDialogAsync(String.Empty, Localization.TomTomNotFound, 
                                    marketName, 
                                    () => marketService.OpenMarketPage(ApplicationName.TomTom), 
                                    Localization.Cancel, 
                                    () => { });
                            }
                            else if (!Preferences.ContainsKey("notRemindTomTomHint"))
                            {
                                // The setup hint is shown until the "notRemindTomTomHint" key
                                // exists, and it receives OpenTomTom as its parameter.
                                await Navigation.Navigate<TomTomSetupHintViewModel, Action, BaseViewModelResult<bool>>(OpenTomTom);
                            }
                            else
                            {
                                OpenTomTom();
                            }
                        }, true)
                    }));

        public IMvxCommand<CustomMapMarker> ShowPinDetailsCommand =>
            _showPinDetailsCommand ??= new MvxCommand<CustomMapMarker>(a => ShowPinDetails(a));

        public IMvxCommand ShowCommentsCommand =>
            _showCommentsCommand ??= new MvxCommand(() => SingleExecute(ShowCommentsAsync));

        public InTransitViewModel(IOnTripService onTripService, ITripService tripService,
            INavigatorService navigatorService, IMarketService marketService)
        {
            this.onTripService = onTripService;
            this.tripService = tripService;
            this.navigatorService = navigatorService;
            this.marketService = marketService;
            Title = Localization.OnATrip;
        }

        public override async Task Initialize()
        {
            var transitInfo = await onTripService.GetCurrentStopInfoAsync();
            // If Data is null, the existing TripDetails is kept.
            TripDetails = (await tripService.GetTripDetailsAsync(transitInfo.TripId.ToString())).Data ?? TripDetails;
            Stop = transitInfo.Stop;
            // One marker per stop key; if Stops is null, Markers becomes null.
            Markers = TripDetails.Stops?.Keys.ToList().Select(t => StopToPin(TripDetails.Stops[t])).ToList();
            // Sums across all bookings of the current stop; for example, bookings with 2 and 1
            // adults give AdultCount 3.
            Booking = new Booking
            {
                AdultCount = transitInfo.Bookings.Sum(b => b.AdultCount),
                InfantCount = transitInfo.Bookings.Sum(b => b.InfantCount),
                ExtraPlaceCount = transitInfo.Bookings.Sum(b => b.ExtraPlaceCount)
            };
            // A null Bookings list yields 0.
            CommentsCount = TripDetails.Bookings?.Count(b => !string.IsNullOrEmpty(b.BookingComment)) ?? 0;
        }

        private async Task ReportArrivalAsync()
        {
            // Blocks an early report only for stop number 0 of a G2D trip while the current time
            // in Unix milliseconds is still before AssumedArrivalTime.
            if (Stop.StopNumber == 0 && DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() < Stop.AssumedArrivalTime &&
                TripDetails.TripType == TripType.G2D)
            {
                Analytics.TrackEvent(Events.ReportArrival_F);
                var leftTime = DateTimeOffset.FromUnixTimeMilliseconds(Stop.AssumedArrivalTime) -
                               DateTimeOffset.UtcNow;
                var leftTimeMsg = "";
                // Rounds the remaining time up to the next minute. For example, 1 h 20 m 30 s
                // gives "1 h 21 mins", and 0 h 59 m 10 s carries into the hour as "1 h 0 mins".
                if ((int)leftTime.TotalHours > 0 || leftTime.Minutes == 59)
                    leftTimeMsg +=
                        $"{(leftTime.Minutes != 59 ? (int)leftTime.TotalHours : (int)leftTime.TotalHours + 1)} h ";
                leftTimeMsg += $"{(leftTime.Minutes != 59 ? leftTime.Minutes + 1 : 0)} mins";
                await Dialog.ShowDialogAsync(string.Empty,
                    Localization.CannotReportArrivalEarlier + " " +
                    leftTimeMsg, null, () => { });
            }
            else
            {
                // IsBusy covers the server report and the navigation to StopViewModel.
                IsBusy = true;
                Analytics.TrackEvent(Events.ReportArrival_S);
                await onTripService.ReportArrivalAsync();

                await Navigation.Navigate<StopViewModel, TripDetails>(TripDetails);
                IsBusy = false;
            }
        }

        private void ShowPinDetails(CustomMapMarker marker)
        {
            // Matches the marker's RelatedEntityId against StopId, so an unknown marker shows
            // nothing.
            var stop = TripDetails.Stops.Values.FirstOrDefault(t => t.StopId == marker.RelatedEntityId);
            if (stop == null) return;

            Analytics.TrackEvent(Events.ShowPinInfo);

            // The arrival time is converted from Unix milliseconds to device local time and shown
            // as 24-hour HH:mm, such as 14:05.
            string alertMessage = stop.StopAddressDetails
                                  + "\n" + Localization.ArrivalTime + ": "
                                  + string.Format(new CultureInfo("en-GB"),
                                      DateTimeOffset.FromUnixTimeMilliseconds(stop.AssumedArrivalTime).ToLocalTime()
                                          .ToString("HH:mm"));
            Dialog.ShowDialogAsync("", alertMessage, Localization.Ok, () => { });
        }

        private CustomMapMarker StopToPin(Stop stop)
        {
            // Stops with a BookingId become Halt pins and the others become Airport pins. The
            // current stop is flagged, and G2D trips show StopNumber minus one, so stop 3 is
            // labelled 2.
            return new CustomMapMarker(
                stop.StopId,
                new Point(double.Parse(stop.StopLatitude, CultureInfo.InvariantCulture),
                    double.Parse(stop.StopLongitude, CultureInfo.InvariantCulture)),
                stop.BookingId != null ? DestinationPoint.Halt : DestinationPoint.Airport,
                stop.StopId == Stop.StopId,
                (int)stop.StopNumber - (TripDetails.TripType == TripType.G2D ? 1 : 0),
                stop.StopStatus == StopCompletionStatus.Departed);
        }

        private Task ShowCommentsAsync()
        {
            StringBuilder alertMessage = new StringBuilder();
            // Each commented booking adds "FullName: comment" followed by a blank line.
            TripDetails.Bookings.Where(b => !string.IsNullOrEmpty(b.BookingComment))
                .ToList()
                .ForEach(b => alertMessage.AppendFormat("{0}: {1}\r\n\r\n", b.FullName, b.BookingComment));
            return Dialog.ShowDialogAsync(Localization.Comments, alertMessage.ToString(), null, () => { });
        }
    }
}

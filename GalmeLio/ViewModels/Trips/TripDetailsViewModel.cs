/*
 * Shows one trip's details, its stops as map markers and a countdown to departure, and lets the
 * driver start the trip once that is allowed. Prepare takes the TripModel summary. Initialize
 * loads details through the non-forced service call, builds the markers and reads the current
 * vehicle period from check-in. ViewAppeared starts a one-second timer that re-raises LeftTime and
 * recomputes IsStartAllowed. The refresh command reloads the trip list and then details through
 * FetchTripDetailsAsync. The start command calls the on-trip service, then either moves to
 * InTransitViewModel or shows a failure dialog.
 */
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using GalmeLio.Views;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;

namespace GalmeLio.ViewModels.Trips
{
    public class TripDetailsViewModel : BaseViewModel<TripModel, object>
    {
        private readonly ITripService _tripService;
        private readonly IOnTripService _onTripService;
        private readonly IUserSettings _userSetting;
        private readonly IAuthService _authService;


        private TripModel _tripBrief = new TripModel();

        public TripModel TripBrief
        {
            get => _tripBrief;
            set
            {
                SetProperty(ref _tripBrief, value);
                // LeftTime is derived from TripBrief, so replacing the summary must also notify
                // the countdown.
                RaisePropertyChanged(() => LeftTime);
            }
        }

        private TripDetails _tripDetails;

        public TripDetails TripDetails
        {
            get => _tripDetails;
            set => SetProperty(ref _tripDetails, value);
        }

        private bool _isStartAllowed;

        public bool IsStartAllowed
        {
            get => _isStartAllowed;
            set => SetProperty(ref _isStartAllowed, value);
        }

        private VehiclePeriod _vehiclePeriod;

        public VehiclePeriod VehiclePeriod
        {
            get => _vehiclePeriod;
            set => SetProperty(ref _vehiclePeriod, value);
        }

        private List<CustomMapMarker> _markers;

        public List<CustomMapMarker> Markers
        {
            get => _markers;
            set => SetProperty(ref _markers, value);
        }

        /// <summary>
        /// The result never goes to zero or below. With departure 90 s ahead it is 1.5 min; with
        /// departure 10 s ago it is clamped to 1 ms.
        /// </summary>
        public TimeSpan LeftTime => TripBrief.ExpectedDepartureTime > DateTimeOffset.Now
            ? TripBrief.ExpectedDepartureTime - DateTimeOffset.Now
            : TimeSpan.FromMilliseconds(1);

        public TripDetailsViewModel(ITripService tripService, IOnTripService onTripService, IUserSettings userSetting,
            IAuthService authService)
        {
            _tripService = tripService;
            _onTripService = onTripService;
            _userSetting = userSetting;
            _authService = authService;
            Title = Localization.TripDetailsTitle;
        }

        public override void Prepare(TripModel parameter)
        {
            base.Prepare(parameter);
            TripBrief = parameter;
        }

        public override async Task Initialize()
        {
            await RefreshData();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Evaluated once right away, so the start state does not wait for the first timer
            // tick.
            UpdateAllowStart();
            if (LeftTime.TotalMinutes > 0)
            {
                // The subscription is held in DisposableContainer and ties its lifetime to that
                // container; each tick runs on the interval's timer.
                DisposableContainer.Add(
                    Observable
                        .Interval(TimeSpan.FromSeconds(1))
                        .Subscribe(
                            val =>
                            {
                                RaisePropertyChanged(() => LeftTime);
                                UpdateAllowStart();
                            })
                );
            }
        }

        IMvxCommand _startTripCommand;


        private async Task ForceRefreshData()
        {
            var trips = await _tripService.GetAllTripsAsync();
            if (trips.IsSuccessful)
            {
                // The trip is matched by Id. If the list call fails or lacks the trip, TripBrief
                // is kept, but details are still force-refreshed.
                var trip = trips.Data.FirstOrDefault(t => t.Id == TripBrief.Id);
                if (trip != null)
                {
                    TripBrief = trip;
                }
            }


            await RefreshData(true);
        }

        private async Task RefreshData(bool force = false)
        {
            // A forced refresh uses FetchTripDetailsAsync; Initialize uses GetTripDetailsAsync.
            var refreshTask = force
	            ? _tripService.FetchTripDetailsAsync(TripBrief.Id)
	            : _tripService.GetTripDetailsAsync(TripBrief.Id);

            var tripDetailsResult = await refreshTask;
            // On failure, the current TripDetails, Markers and VehiclePeriod stay as they were and
            // no message is shown.
            if (!tripDetailsResult.IsSuccessful)
                return;

            TripDetails = tripDetailsResult.Data;

			// Builds one marker per stop, in the dictionary's key order; StopToPin reads
			// TripDetails, so that value must be assigned first.
			Markers = TripDetails.Stops.Keys.ToList().Select(t =>
				StopToPin(TripDetails.Stops[t])).ToList();

			var checkInResult = await _authService.GetCheckInAsync();

            // The start rule depends on this period's State, taken from the user's current
            // check-in.
            VehiclePeriod = checkInResult.CurrentVehiclePeriod;
            UpdateAllowStart();
        }

        void UpdateAllowStart()
        {
            // With no vehicle period, IsStartAllowed keeps its last value, which starts as false.
            if (VehiclePeriod != null)
            {
                // LeftTime in minutes is compared with the user setting. With a limit of 30, 20
                // minutes left and a started shift, starting is allowed; with 45 minutes left it
                // is not.
                IsStartAllowed = LeftTime.TotalMinutes < _userSetting.TripStartRestrictionTime
                    && VehiclePeriod.State == PeriodStatus.ShiftStarted;
            }
        }


        private async Task StartTripAsync()
        {
            // Does nothing until details have loaded.
            if (TripDetails != null)
            {
                var startTripResult = await _onTripService.StartTripAsync(TripDetails.Id);
                if (startTripResult.IsSuccessful)
                {
                    Analytics.TrackEvent(Core.Constants.Analytics.Events.StartTripFromDetails_S);
                    await Navigation.Navigate<OnTrip.InTransitViewModel, TripDetails>(TripDetails);
                }
                else
                {
                    Analytics.TrackEvent(Core.Constants.Analytics.Events.StartTripFromDetails_F);
                    // A lost connection gets an informational dialog. Other failures offer a
                    // call-operator action that opens the phone dialer.
                    if (startTripResult.Status == NetworkReponseStatus.NoConnection)
                    {
                        await Dialog.ShowDialogAsync(string.Empty, Localization.StartTripConnectivityIssue, null, () => {});
                    }
                    else
                    {
                        await Dialog.ShowDialogAsync(string.Empty, Localization.StartTripGeneralFailure,  Localization.CallOperator, () =>
                        {
	                        PhoneDialer.Open("+15550100199");
                        });
					}
                }
            }
        }

        private IMvxCommand _refreshDataCommand;


        /// <summary>
        /// Coordinates are parsed with the invariant culture, so "." is the decimal separator on
        /// every device locale, and text that is not a number throws. A stop without BookingId
        /// becomes the airport pin and the others become halts. G2D stop numbers are shifted down
        /// by one, so StopNumber 3 shows as 2. The last argument is true only when the trip is
        /// Completed.
        /// </summary>
        private CustomMapMarker StopToPin(Stop stop) =>
            new CustomMapMarker(
                Guid.Empty, 
                new Point(
                    double.Parse(stop.StopLatitude, CultureInfo.InvariantCulture),
                    double.Parse(stop.StopLongitude, CultureInfo.InvariantCulture)
                ),
                stop.BookingId == null
                    ? DestinationPoint.Airport
                    : DestinationPoint.Halt,
                false,
                (int)stop.StopNumber - (TripDetails.TripType == TripType.G2D ? 1 : 0),
                TripDetails.TripStatus == TripCompletionStatus.Completed);

        public IMvxCommand StartTripCommand =>
            _startTripCommand ?? (_startTripCommand = new MvxCommand(() => SingleExecute(StartTripAsync)));

        public IMvxCommand RefreshDataCommand =>
            _refreshDataCommand ?? (_refreshDataCommand = new MvxAsyncCommand(ForceRefreshData));
    }
}

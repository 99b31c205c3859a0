using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using GalmeLio.ViewModels.OnTrip;
using GalmeLio.ViewModels.Popup;
using GalmeLio.ViewModels.ShiftEnd;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace GalmeLio.ViewModels.Trips
{
    /// <summary>The period's trips: refresh, trip details, shift start and end through SelectBase; on appearing
    /// first, resumes the shift end or the running trip that the stored state holds.</summary>
    public class AllTripsViewModel : BaseViewModel
    {
        private readonly ITripService tripService;
        private readonly IOnTripService onTripService;
        private readonly IAuthService authService;
        private bool resumeChecked;
        private VehiclePeriod _period;
        private IMvxAsyncCommand _refreshCommand;
        private IMvxAsyncCommand _shiftStartCommand;
        private IMvxAsyncCommand _shiftEndCommand;

        public AllTripsViewModel(ITripService tripService, IOnTripService onTripService, IAuthService authService)
        {
            this.tripService = tripService;
            this.onTripService = onTripService;
            this.authService = authService;
            Title = Localization.AllTripsTitle;
        }

        public MvxObservableCollection<TripModel> Trips { get; } = new MvxObservableCollection<TripModel>();

        public VehiclePeriod Period
        {
            get => _period;
            set
            {
                SetProperty(ref _period, value);
                RaisePropertyChanged(() => CanStartShift);
                RaisePropertyChanged(() => CanEndShift);
            }
        }

        /// <summary>
        /// A shift can start only when a period exists and has no state yet. A null period allows
        /// neither start nor end.
        /// </summary>
        public bool CanStartShift => Period != null && Period.State == null;

        public bool CanEndShift => Period?.State == PeriodStatus.ShiftStarted;

        public IMvxAsyncCommand RefreshCommand => _refreshCommand ??= new MvxAsyncCommand(RefreshAsync);

        public IMvxAsyncCommand ShiftStartCommand => _shiftStartCommand ??= new MvxAsyncCommand(async () =>
        {
            // A null result means the base page closed without a shift starting, so the current
            // period is kept.
            if (await Navigation.Navigate<SelectBaseViewModel, BaseShiftType, PartnerBasesLocation>(BaseShiftType.ShiftStart) != null)
                Period = (await authService.GetCheckInAsync())?.CurrentVehiclePeriod;
        });

        public IMvxAsyncCommand ShiftEndCommand => _shiftEndCommand ??= new MvxAsyncCommand(() =>
            Navigation.Navigate<SelectBaseViewModel, BaseShiftType, PartnerBasesLocation>(BaseShiftType.ShiftEnd));

        public override async Task Initialize()
        {
            await base.Initialize();
            Period = (await authService.GetCheckInAsync())?.CurrentVehiclePeriod;
            // The observable keeps the list current between refreshes; null emissions are skipped.
            // The subscription is disposed with the container.
            DisposableContainer.Add((await tripService.GetAllTripsObservableAsync()).Subscribe(trips =>
            {
                if (trips != null)
                    ShowTrips(trips);
            }));
            await RefreshAsync();
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            // Runs only on the first appearance, so coming back to this page does not reopen the
            // resumed screen.
            if (resumeChecked)
                return;
            resumeChecked = true;
            // A period in ReturnToBase takes precedence over any stored trip.
            if ((await authService.GetCheckInAsync())?.CurrentVehiclePeriod?.State == PeriodStatus.ReturnToBase)
            {
                await Navigation.Navigate<ShiftEndViewModel>();
                return;
            }
            var transitInfo = await onTripService.GetCurrentStopInfoAsync();
            // A stop still syncing reopens the sync popup. Otherwise an arrived stop opens
            // StopViewModel, and a trip on the move opens InTransitViewModel.
            if (transitInfo?.IsSyncing == true)
                await Navigation.Navigate<SyncTripViewModel>();
            else if (transitInfo != null)
            {
                var tripDetails = (await tripService.GetTripDetailsAsync(transitInfo.Id)).Data;
                if (transitInfo.IsArrived)
                    await Navigation.Navigate<StopViewModel, TripDetails>(tripDetails);
                else
                    await Navigation.Navigate<InTransitViewModel, TripDetails>(tripDetails);
            }
        }

        private async Task RefreshAsync()
        {
            IsBusy = true;
            var trips = await tripService.GetAllTripsAsync();
            // When the fetch returns no data, the previous period is kept.
            Period = (await tripService.FetchPeriodAsync()).Data ?? Period;
            IsBusy = false;
            if (trips.IsSuccessful)
                ShowTrips(trips.Data);
            else
                Dialog.ShowDialogAsync(string.Empty, Localization.UnableRefreshData, Localization.Ok, () => { });
        }

        private void ShowTrips(IEnumerable<TripModel> trips)
        {
            // Orders the trips by departure and flags the first one not yet past as next; none is
            // flagged when all are past. Commands are rebuilt on every update.
            var list = trips.OrderBy(t => t.ExpectedDepartureTime).ToList();
            var next = list.FirstOrDefault(t => !t.IsPast);
            foreach (var trip in list)
            {
                trip.IsNext = trip == next;
                trip.OpenTripDetailsCommand = new MvxCommand(() => SingleExecute(() => Navigation.Navigate<TripDetailsViewModel, TripModel>(trip)));
            }
            Trips.ReplaceWith(list);
        }
    }
}

/*
 * Drives the shift-end screen, which shows the driver's base on a map and lets them open a
 * navigator, end the shift or return to trips. Either Prepare overload loads the base and the
 * period end time, then builds one map marker from the base's text coordinates. Ending the shift
 * waits for the sync service to finish, confirms arrival at the base and logs out. On failure it
 * offers a retry dialog that calls the same method again.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Base;
using GalmeLio.Core.Services.Base.Abstraction;
using GalmeLio.Core.Services.Platform.Abstraction;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using GalmeLio.ViewModels.Login;
using GalmeLio.ViewModels.Popup;
using GalmeLio.ViewModels.Trips;
using GalmeLio.Views;
using MvvmCross.Commands;
using Xamarin.Essentials;
using Xamarin.Forms;
using ApplicationName = GalmeLio.Core.Services.Platform.Abstraction.ApplicationName;
using DialogOption = GalmeLio.Core.Settings.Application.Platform.Abstraction.DialogOption;
using PartnerBasesLocation = GalmeLio.Core.Models.Authorization.PartnerBasesLocation;
using PeriodStatus = GalmeLio.Core.Models.Authorization.PeriodStatus;

namespace GalmeLio.ViewModels.ShiftEnd
{
	public class ShiftEndViewModel : BaseViewModel<PartnerBasesLocation, object>
	{
		private readonly INavigatorService navigatorService;
		private readonly IMarketService marketService;
		private readonly IShiftEndService shiftEndService;
		private readonly IAuthService authService;
		private readonly ISyncService syncService;

		public ShiftEndViewModel(INavigatorService navigatorService, IMarketService marketService, IShiftEndService shiftEndService, IAuthService authService, ISyncService syncService)
		{
			this.navigatorService = navigatorService;
			this.marketService = marketService;
			this.shiftEndService = shiftEndService;
			this.authService = authService;
			this.syncService = syncService;

			Title = Localization.ShiftEnd;
		}

		private PartnerBasesLocation _baseInfo;

		/// <summary>
		/// Every map marker and navigator call parses its coordinates from this object.
		/// </summary>
		public PartnerBasesLocation BaseInfo { get => _baseInfo; set => SetProperty(ref _baseInfo, value); }

		private long _arrivalTime;
		/// <summary>
		/// Filled from the current period's PeriodEndDateTime.
		/// </summary>
		public long ArrivalTime { get => _arrivalTime; set => SetProperty(ref _arrivalTime, value); }

		private List<CustomMapMarker> _markers = new List<CustomMapMarker>();

		public List<CustomMapMarker> Markers { get => _markers; set => SetProperty(ref _markers, value); }

		private IMvxCommand _confirmShiftEndCommand;

		/// <summary>
		/// Each command is built on first access and then cached. Both shift-end commands ask for
		/// confirmation before running their async method.
		/// </summary>
		public IMvxCommand ConfirmShiftEndCommand => _confirmShiftEndCommand ?? (_confirmShiftEndCommand = new MvxCommand(() => SingleExecute(() => Dialog.ShowDialogAsync(Localization.Warning, Localization.ShiftEndConfirmation, null, () => ConfirmShiftEndAsync(), null, () => { }))));

		private IMvxCommand _abortShiftEndCommand;

		public IMvxCommand AbortShiftEndCommand => _abortShiftEndCommand ?? (_abortShiftEndCommand = new MvxCommand(() => SingleExecute(() => Dialog.ShowDialogAsync(Localization.Warning, Localization.ReturnToTripsConfirmation, null, () => AbortShiftEndAsync(), null, () => { }))));

		private IMvxCommand _selectNavigatorCommand;

		public IMvxCommand SelectNavigatorCommand => _selectNavigatorCommand ?? (_selectNavigatorCommand = new MvxCommand(SelectNavigator));

		/// <summary>
		/// Used when the caller supplies the base. The parameterless overload fetches the selected
		/// base from the service instead.
		/// </summary>
		public override async void Prepare(PartnerBasesLocation parameter)
		{
			base.Prepare(parameter);
			BaseInfo = parameter;
			var currentPeriod = await shiftEndService.GetPeriodAsync();
			ArrivalTime = currentPeriod.PeriodEndDateTime;
			// The marker is set one second after the period data loads.
			await Task.Delay(1000);

			Markers = new List<CustomMapMarker>
			{
				new CustomMapMarker(new System.Guid(), new Point(double.Parse(BaseInfo.Latitude, CultureInfo.InvariantCulture), double.Parse(BaseInfo.Longitude, CultureInfo.InvariantCulture)),DestinationPoint.Base,true)
			};
		}

		public override async void Prepare()
		{
			base.Prepare();
			BaseInfo = await shiftEndService.GetSelectedBaseAsync();
			var currentPeriod = await shiftEndService.GetPeriodAsync();
			ArrivalTime = currentPeriod.PeriodEndDateTime;
			await Task.Delay(1000);

			Markers = new List<CustomMapMarker>
			{
				new CustomMapMarker(new System.Guid(), new Point(double.Parse(BaseInfo.Latitude, CultureInfo.InvariantCulture), double.Parse(BaseInfo.Longitude, CultureInfo.InvariantCulture)),DestinationPoint.Base,true)
			};
		}

		private async Task ConfirmShiftEndAsync()
		{
			IsBusy = true;
			var wasArrived = false;
			// Awaits the shared sync task, so arrival is reported only once pending data has
			// synced. Any status other than Empty counts as not arrived.
			var syncResult = await syncService.SynchronizationTask;
			if (syncResult == SyncService.Status.Empty)
			{
				var checkInInfo = await authService.GetCheckInAsync();
				// Arrival is reported to the server only while the period is in ReturnToBase. A
				// period already in ShiftEnded counts as arrived without a call.
				if (checkInInfo.CurrentVehiclePeriod.State == PeriodStatus.ReturnToBase)
				{
					var arriveToBaseResult = await shiftEndService.ReportArriveToBaseAsync();
					wasArrived = arriveToBaseResult.IsSuccessful;
				}
				else
					wasArrived = checkInInfo.CurrentVehiclePeriod.State == PeriodStatus.ShiftEnded;
			}
			if (wasArrived)
			{
				var logoutResult = await authService.LogOutAsync();
				if (logoutResult.IsSuccessful)
				{
					// On success the method returns before IsBusy is cleared, leaving the busy
					// state on during navigation to login.
					await Navigation.Navigate<DriverLoginViewModel>();
					return;
				}
			}
			IsBusy = false;
			// Any failure ends here: a sync that did not reach Empty, a failed arrival report or a
			// failed logout. Retrying runs the whole sequence again, starting with the sync wait.
			await Dialog.ShowDialogAsync(string.Empty, Localization.NoConnection, Localization.TryAgain, () => ConfirmShiftEndAsync(), null, () => { });
		}

		private async Task AbortShiftEndAsync()
		{
			// The arrival report's result is ignored. Only the sync outcome decides between going
			// back to the trip list and showing the retry dialog.
			await shiftEndService.ReportArriveToBaseAsync();
			var syncResult = await syncService.SynchronizationTask;
			if(syncResult == SyncService.Status.Empty)
				await Navigation.Navigate<AllTripsViewModel>();
			else
				await Dialog.ShowDialogAsync(string.Empty, Localization.NoConnection, Localization.TryAgain, () => AbortShiftEndAsync(), null, () => { });
		}

		private void SelectNavigator()
		{
			// Offers Waze and TomTom. When the chosen app is missing, each option offers its store
			// page instead.
			Dialog.ShowActionSheetAsync("", "Chose your navigator", new List<DialogOption>
			{
				new DialogOption(
					"Waze",
					() =>
					{
						if (navigatorService.IsNavigatorAvailable(Navigator.Waze))
						{
							navigatorService.Navigate(Navigator.Waze, double.Parse(BaseInfo.Latitude, CultureInfo.InvariantCulture), double.Parse(BaseInfo.Longitude, CultureInfo.InvariantCulture));
						}
						else
						{
							// Picks the store label from the runtime platform: Android gets the
							// Play label, and every other platform gets the App Store label.
							var marketName = Device.RuntimePlatform == "Android" ?
									Localization.PlayMarket :
									Localization.AppStore;
							Dialog.ShowDialogAsync("",
								Localization.WazeNotFound,
								marketName,
								() => marketService.OpenMarketPage(ApplicationName.Waze),
								Localization.Cancel,
								() => { });
						}
						return Task.FromResult(true);
					},
					enabled:true),
				new DialogOption(
					"TomTom",
					async () =>
					{
						// Kept as an action so it can either run directly or be passed to the hint
						// popup, which calls it after closing.
						System.Action openTomTom = () =>
						{
							navigatorService.Navigate(Navigator.TomTom, double.Parse(BaseInfo.Latitude, CultureInfo.InvariantCulture), double.Parse(BaseInfo.Longitude, CultureInfo.InvariantCulture));
						};

						if (!navigatorService.IsNavigatorAvailable(Navigator.TomTom))
						{
							var marketName = Device.RuntimePlatform == "Android"
								? Localization.PlayMarket
								: Localization.AppStore;
							await Dialog.ShowDialogAsync("",
								Localization.TomTomNotFound,
								marketName,
								() => marketService.OpenMarketPage(ApplicationName.TomTom),
								Localization.Cancel,
								() => { });
						}
						else if(!Preferences.ContainsKey("notRemindTomTomHint"))
						{
							// The hint shows until the user turns on its "don't remind me" switch,
							// which stores the key checked above.
							await Navigation.Navigate<TomTomSetupHintViewModel, System.Action, BaseViewModelResult<bool>>(openTomTom);
						}
						else
						{
							openTomTom();
						}
					},
					enabled:true)
			});
		}
	}
}

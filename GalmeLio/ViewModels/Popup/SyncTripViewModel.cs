/*
 * Shows a waiting popup while trip data syncs, and reacts to the sync service's status stream.
 * Blocked statuses close the popup and show an error dialog. An Empty status closes the trip and
 * moves to the trip list. If the popup is in the background at that moment, isSynced records it,
 * and the next ViewAppearing navigates instead of subscribing again.
 */
using System.Reactive.Linq;
using GalmeLio.Core.Services.Base;
using GalmeLio.Core.Services.Base.Abstraction;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using GalmeLio.ViewModels.Trips;
using System;
using System.Threading.Tasks;
using GalmeLio.Core.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalmeLio.ViewModels.Popup
{
	public class SyncTripViewModel: BaseViewModel
	{
		private IOnTripService onTripService;
		private IObservable<SyncService.Status> syncingStatusObservable;
		/// <summary>
		/// Set when syncing finished while the view was not in the foreground.
		/// </summary>
		private bool isSynced = false;

		public SyncTripViewModel(ISyncService syncService, IOnTripService onTripService)
		{
			syncingStatusObservable = syncService.ExecutionStatus;
			this.onTripService = onTripService;
		}

		public override void ViewAppearing()
		{
			base.ViewAppearing();
			if (isSynced)
				Navigation.Navigate<AllTripsViewModel>();
			else
				DisposableContainer.Add(
					syncingStatusObservable.Throttle(TimeSpan.FromSeconds(1)).Subscribe(HandleStatusChanged));
		}

		private async void HandleStatusChanged(SyncService.Status status)
		{
			// The status arrives on a background thread, so navigation and dialogs are moved to
			// the main thread. Any status not listed below is ignored.
			Device.BeginInvokeOnMainThread(async () =>
			{
				switch (status)
				{
					case GalmeLio.Core.Services.Base.SyncService.Status.Blocked:
						await Navigation.Close(this);
						await Dialog.ShowDialogAsync("",
							Localization.CompleteTripSyncFailure,
							Localization.CallOperator,
							() =>
							{
								PhoneDialer.Open("+3220000000");
							});
						break;
					case GalmeLio.Core.Services.Base.SyncService.Status.ConnectivityBlocked:
						await Navigation.Close(this);
						await Dialog.ShowDialogAsync("", Localization.CompleteTripConnectivityIssue,
							Localization.Ok, () => { });
						break;
					case GalmeLio.Core.Services.Base.SyncService.Status.Empty:
						await onTripService.CloseTrip();
						// Waits briefly after closing the trip before checking IsForeground and
						// navigating.
						await Task.Delay(300);
						if(IsForeground)
							await Navigation.Navigate<AllTripsViewModel>();
						else
							isSynced = true;
						break;
				}
			});
		}
	}
}

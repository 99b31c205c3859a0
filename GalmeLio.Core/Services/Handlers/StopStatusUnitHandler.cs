/*
 * Sends a stop status update, turns the response into a sync status for SyncService and logs
 * arrival or departure analytics for reports that did not go through. It also handles expired
 * queued units by showing an unable-to-report-arrival dialog.
 */
using GalmeLio.Core.Constants.Analytics;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Sync;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network.Trips.Abstraction;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using Microsoft.AppCenter.Analytics;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GalmeLio.Core.Services.Handlers
{
    using Localization = GalmeLio.Core.Resources.Localization;
    public class StopStatusUnitHandler : ISyncingUnitHandler, ISyncTimeExpirationHandler
    {
        private readonly IOnTripNetworkService networkService;
        private readonly IDialogService dialogService;

        public StopStatusUnitHandler(IOnTripNetworkService networkService, IDialogService dialogService)
        {
            this.networkService = networkService;
            this.dialogService = dialogService;
        }

        public async Task<UnitSyncingStatus> HandleUnitAsync(IUnitData data)
        {
            // The explicit cast throws for data of another type, so the later null checks only
            // catch null data.
            IResult<object, ErrorNetworkResponse> statusUpdateResponse = await networkService.SetStatusForStop((StopStatusRequest)data);

            if (statusUpdateResponse.IsSuccessful) return UnitSyncingStatus.Successful;

            var stopStatus = data as StopStatusRequest;

            // No connection or unauthorized logs the first pair of arrival and departure events,
            // then returns Unsuccessfully so the unit stays queued for a retry.
            if (statusUpdateResponse.Status == NetworkReponseStatus.NoConnection || statusUpdateResponse.Status == NetworkReponseStatus.Unauthorized)
            {
                if (stopStatus != null)
                {
                    if (stopStatus.Status.Status == StopCompletionStatus.Arrived) Analytics.TrackEvent(Events.ReportArrival_OF);

                    if (stopStatus.Status.Status == StopCompletionStatus.Departed) Analytics.TrackEvent(Events.ReportDeparture_OF);
                }
                return UnitSyncingStatus.Unsuccessfully;
            }

            // Any other error logs the second pair of events; other stop statuses log nothing.
            if (stopStatus != null)
            {
                if (stopStatus.Status.Status == StopCompletionStatus.Arrived) Analytics.TrackEvent(Events.ReportArrival_F);

                if (stopStatus.Status.Status == StopCompletionStatus.Departed) Analytics.TrackEvent(Events.ReportDeparture_F);
            }

            return UnitSyncingStatus.Failed;
        }

        public async Task HandleTimeExpirationAsync(object data)
        {
              // The dialog is queued on the main thread and not awaited, so this returns before
              // the user dismisses it.
              Device.BeginInvokeOnMainThread(
             async () =>
              {
                  await dialogService.ShowDialogAsync(string.Empty, Localization.UnableToReportArrival, null, () => { });
              });
        }
    }
}

/*
 * Sends a trip status update and turns the network result into a sync status, logging analytics
 * only for completed-trip reports that did not go through.
 */
using GalmeLio.Core.Constants.Analytics;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Sync;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network.Trips.Abstraction;
using Microsoft.AppCenter.Analytics;
using System;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Handlers
{
    public class TripStatusUnitHandler : ISyncingUnitHandler
    {
        private readonly IOnTripNetworkService networkService;

        public TripStatusUnitHandler(IOnTripNetworkService networkService)
        {
            this.networkService = networkService;
        }

        public async Task<UnitSyncingStatus> HandleUnitAsync(IUnitData data)
        {
            // This is a hard cast, so data of another type throws before any status is returned.
            IResult<object, ErrorNetworkResponse> statusUpdateResponse = await networkService.SetStatusForTrip((TripStatusRequest)data);

            if (statusUpdateResponse.IsSuccessful) return UnitSyncingStatus.Successful;

            var tripStatus = data as TripStatusRequest;

            // No connection or unauthorized returns Unsuccessfully and leaves the unit queued;
            // other errors return Failed, and each case logs its own completion event.
            if (statusUpdateResponse.Status == NetworkReponseStatus.NoConnection || statusUpdateResponse.Status == NetworkReponseStatus.Unauthorized)
            {
                if (tripStatus != null && tripStatus.Status.Status == TripCompletionStatus.Completed) Analytics.TrackEvent(Events.CompleteTrip_OF);

                return UnitSyncingStatus.Unsuccessfully;
            }

            if (tripStatus != null && tripStatus.Status.Status == TripCompletionStatus.Completed) Analytics.TrackEvent(Events.CompleteTrip_F);

            return UnitSyncingStatus.Failed;
        }
    }
}

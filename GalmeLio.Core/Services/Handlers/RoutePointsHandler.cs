/*
 * Uploads a batch of route points for one trip, taken from a queued sync unit, through the beacon
 * network service. The response maps to Successful, to Unsuccessfully for NoConnection or
 * Unauthorized, or to Failed.
 */
using GalmeLio.Core.Models.Beacon;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Sync;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network;
using System;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Handlers
{
    public class RoutePointsHandler : ISyncingUnitHandler
    {
        private IBeaconNetworkService networkService;

        public RoutePointsHandler(IBeaconNetworkService beaconNetworkService)
        {
            networkService = beaconNetworkService;
        }
        public async Task<UnitSyncingStatus> HandleUnitAsync(IUnitData data)
        {
            var content = data as RouteSegmentRequest;
            // Points and TripId go as separate arguments. A unit that is not a RouteSegmentRequest
            // makes content null, and this line then throws NullReferenceException.
            var result = await networkService.SendRoutePointsAsync(content.Points, content.TripId);
            if (result.IsSuccessful)
                return UnitSyncingStatus.Successful;
            else if (result.Status == NetworkReponseStatus.NoConnection || result.Status == NetworkReponseStatus.Unauthorized)
                return UnitSyncingStatus.Unsuccessfully;
            else return UnitSyncingStatus.Failed;
        }
    }
}

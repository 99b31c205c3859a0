/*
 * Sends the last known location held in a queued sync unit through the beacon network service, and
 * maps the response to Successful, to Unsuccessfully for NoConnection or Unauthorized, or to
 * Failed.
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
    public class CurrentLocationHandler : ISyncingUnitHandler
    {
        private IBeaconNetworkService networkService;

        public CurrentLocationHandler(IBeaconNetworkService beaconNetworkService)
        {
            networkService = beaconNetworkService;
        }

        public async Task<UnitSyncingStatus> HandleUnitAsync(IUnitData data)
        {
            var request = data as CurrentLocationRequest;
            // Only the request's Point is sent. A unit that is not a CurrentLocationRequest gives
            // null from the as-cast, and reading Point then throws NullReferenceException.
            var result = await networkService.SendLastKnownLocationAsync(request.Point);
            if (result.IsSuccessful)
                return UnitSyncingStatus.Successful;
            else if (result.Status == NetworkReponseStatus.NoConnection || result.Status == NetworkReponseStatus.Unauthorized)
                return UnitSyncingStatus.Unsuccessfully;
            else return UnitSyncingStatus.Failed;
        }
    }
}

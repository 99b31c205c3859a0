/*
 * Reports arrival at base for one queued sync unit by sending it through the shift-end network
 * service and turning the response into a sync status. Success gives Successful, a NoConnection or
 * Unauthorized response gives Unsuccessfully, and any other failure gives Failed.
 */
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.ShiftEnd;
using GalmeLio.Core.Models.Sync;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network.Trips.Abstraction;
using System;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Handlers
{
    public class ArriveToBaseRequestHandler : ISyncingUnitHandler
    {
        private readonly IShiftEndNetworkService networkService;

        public ArriveToBaseRequestHandler(IShiftEndNetworkService networkService)
        {
            this.networkService = networkService;
        }

        public async Task<UnitSyncingStatus> HandleUnitAsync(IUnitData data)
        {
            // The as-cast gives null for any unit that is not an ArriveToBaseRequest, and that
            // null is passed on to the network call as it is.
            var request = data as ArriveToBaseRequest;
            var result = await networkService.ReportArriveToBaseAsync(request);
            if (result.IsSuccessful)
            {
                return UnitSyncingStatus.Successful;
            }
            else if (result.Status == NetworkReponseStatus.NoConnection || result.Status == NetworkReponseStatus.Unauthorized)
                return UnitSyncingStatus.Unsuccessfully;
            else return UnitSyncingStatus.Failed;
        }
    }
}

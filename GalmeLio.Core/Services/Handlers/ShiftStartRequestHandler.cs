/*
 * Sync handler that sends a shift start request and turns the network result into the status
 * SyncService acts on.
 */
using GalmeLio.Core.Models;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.ShiftEnd;
using GalmeLio.Core.Models.Sync;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network.Trips.Abstraction;
using System;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Handlers
{
    public class ShiftStartRequestHandler : ISyncingUnitHandler
    {
        private readonly IShiftStartNetworkService networkService;

        public ShiftStartRequestHandler(IShiftStartNetworkService networkService)
        {
            this.networkService = networkService;
        }

        public async Task<UnitSyncingStatus> HandleUnitAsync(IUnitData data)
        {
            // Data that is not a ShiftStartRequest reaches the network service as null.
            IResult<object, ErrorNetworkResponse> result = await networkService.ShiftStartAsync(data as ShiftStartRequest);

            if (result.IsSuccessful) return UnitSyncingStatus.Successful;
            // No connection and unauthorized count as Unsuccessfully, which SyncService retries
            // while Internet is available; every other error is Failed.
            if (result.Status == NetworkReponseStatus.NoConnection || result.Status == NetworkReponseStatus.Unauthorized) return UnitSyncingStatus.Unsuccessfully;

            return UnitSyncingStatus.Failed;
        }
    }
}

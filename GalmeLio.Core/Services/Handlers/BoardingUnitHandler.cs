/*
 * Sends a queued boarding unit to the server through the on-trip network service and maps the
 * response to a sync status, with the same three-way split as the other unit handlers.
 */
using GalmeLio.Core.Models.Beacon;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Sync;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network;
using GalmeLio.Core.Network.Trips.Abstraction;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Settings.Base.Abstraction;
using System;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Handlers
{
    public class BoardingUnitHandler : ISyncingUnitHandler
    {
        private readonly IOnTripNetworkService networkService;
        private readonly IStorage<TripDetails> detailsStorage;
        private readonly IStorage<TransitInfo> transitInfoStorage;

        public BoardingUnitHandler(IOnTripNetworkService networkService, IStorage<TripDetails> detailsStorage, IStorage<TransitInfo> transitInfoStorage)
        {
            this.networkService = networkService;
            this.detailsStorage = detailsStorage;
            this.transitInfoStorage = transitInfoStorage;
        }
        public async Task<UnitSyncingStatus> HandleUnitAsync(IUnitData data)
        {
            // This is a direct cast, so a unit of any other type throws InvalidCastException here
            // and never reaches the network call.
            var boardingRequest = (BoardingRequest)data;
            var boardingResponse = await networkService.BoardPassengers(boardingRequest);

            // Success maps to Successful, NoConnection and Unauthorized are kept apart as
            // Unsuccessfully, and any other failure status becomes Failed.
            UnitSyncingStatus result;
            if (boardingResponse.IsSuccessful)
                result = UnitSyncingStatus.Successful;
            else if (boardingResponse.Status == NetworkReponseStatus.NoConnection || boardingResponse.Status == NetworkReponseStatus.Unauthorized)
                result = UnitSyncingStatus.Unsuccessfully;
            else result = UnitSyncingStatus.Failed;

            return result;
        }
    }
}

/*
 * Keeps a local store of trips and their details in step with the server. Network responses go
 * through HandleResponseAsync, which strips cancelled stops, saves each TripDetails and a
 * TripModel built from it, and moves the lastUpdateTimestamp cursor in Preferences; the getters
 * then read back from storage. FetchUpdatedTripsAsync and FetchPeriodAsync both read the current
 * vehicle period from the first stored CheckInInfo, so a check-in must be in storage before either
 * runs.
 */
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network.Trips.Abstraction;
using GalmeLio.Core.Network.User.Abstraction;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings;
using GalmeLio.Core.Settings.Base.Abstraction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Trips
{
    public class TripService : ITripService
    {
        private readonly ITripsNetworkService networkService;
        private readonly IUserSettings userSettings;
        private readonly IStorage<TripDetails> detailsStorage;
        private readonly IUserNetworkService userNetworkService;
        private readonly IStorage<TripModel> tripStorage;
        private readonly IStorage<CheckInInfo> checkinInfoStorage;

        public TripService(ITripsNetworkService networkService, IUserNetworkService userNetworkService, IUserSettings settings, IStorage<TripModel> tripStorage, IStorage<TripDetails> detailsStorage, IStorage<CheckInInfo> checkinInfoStorage)
        {
            this.networkService = networkService;
            this.tripStorage = tripStorage;
            this.detailsStorage = detailsStorage;
            this.userNetworkService = userNetworkService;
            this.checkinInfoStorage = checkinInfoStorage;
        }

        public async Task<IObservable<IList<TripModel>>> GetAllTripsObservableAsync()
        {
            return await tripStorage.GetAllObservableAsync();
        }

        public async Task<IResult<List<TripModel>, ErrorServiceResponse>> GetAllTripsAsync()
        {
            // Storage is updated first and the whole store is read back afterwards, so the list
            // holds earlier stored trips as well as those just fetched. NoConnection passes
            // through as its own result, and any other failure carries the fetch's error message.
            var fetchResponse = await FetchUpdatedTripsAsync();
            if (fetchResponse.IsSuccessful)
            {
                var updatedTripList = (await tripStorage.GetAllAsync()).ToList();
                return Result<List<TripModel>, ErrorServiceResponse>.Success(updatedTripList);
            }
            return fetchResponse.Status == NetworkReponseStatus.NoConnection ? Result<List<TripModel>, ErrorServiceResponse>.NoConnection() : Result<List<TripModel>, ErrorServiceResponse>.Failed(new ErrorServiceResponse() { ErrorMessage = fetchResponse.ErrorData?.ErrorMessage });
        }

        public async Task<IResult<TripDetails, ErrorServiceResponse>> GetTripDetailsAsync(string tripId)
        {
            // A stored entry is returned without any network call. Only a miss reaches
            // FetchTripDetailsAsync, which also stores what it fetches.
            var savedTripDetails = await detailsStorage.GetById(tripId);
            if (savedTripDetails == null)
            {
                return await FetchTripDetailsAsync(tripId);
            }
            return Result<TripDetails, ErrorServiceResponse>.Success(savedTripDetails);
        }

        public async Task<IResult<TripDetailsSearch, ErrorServiceResponse>> FetchUpdatedTripsAsync()
        {
            // First throws InvalidOperationException when no check-in is stored.
            var periodInfo = (await checkinInfoStorage.GetAllAsync()).First().CurrentVehiclePeriod;
            // The cursor is whatever HandleResponseAsync last stored, or 0 when it was never
            // written, so the first call passes 0.
            var fetchUpdatesResponse = await networkService.FetchUpdatesAsync(periodInfo.Id, Xamarin.Essentials.Preferences.Get("lastUpdateTimestamp", 0L));
            if (fetchUpdatesResponse.IsSuccessful)
            {
                await HandleResponseAsync(fetchUpdatesResponse);
                return Result<TripDetailsSearch, ErrorServiceResponse>.Success(fetchUpdatesResponse.Data);
            }
            return fetchUpdatesResponse.Status == NetworkReponseStatus.NoConnection ? Result<TripDetailsSearch, ErrorServiceResponse>.NoConnection() : Result<TripDetailsSearch, ErrorServiceResponse>.Failed(new ErrorServiceResponse() { ErrorMessage = fetchUpdatesResponse.ErrorData?.Message });
        }

        private async Task<IResult<List<TripModel>, ErrorServiceResponse>> GetTodaysTrips()
        {
            // The two filters bound tripDateTime, in Unix milliseconds, to 12 hours either side of
            // now; at 12:00 UTC they span 00:00 to 24:00 UTC. What is returned is the whole trip
            // store after saving, not only the trips in this window.
            var nowTimestamp = DateTimeOffset.UtcNow;
            var allTripsResponse = await networkService.SearchAsync(
                 new SearchRequest
                 {
                     NumericFilters = new List<NumericFilter>
                     {
                        new NumericFilter { FieldName = "tripDateTime", OperationType = "GTE", Value = nowTimestamp.AddHours(-12).ToUnixTimeMilliseconds() },
                        new NumericFilter { FieldName = "tripDateTime", OperationType = "LTE", Value = nowTimestamp.AddHours(12).ToUnixTimeMilliseconds() }
                     }
                 });
            if (allTripsResponse.IsSuccessful)
            {
                await HandleResponseAsync(allTripsResponse);
                return Result<List<TripModel>, ErrorServiceResponse>.Success((await tripStorage.GetAllAsync()).ToList());
            }
            return allTripsResponse.Status == NetworkReponseStatus.NoConnection ? Result<List<TripModel>, ErrorServiceResponse>.NoConnection() : Result<List<TripModel>, ErrorServiceResponse>.Failed(new ErrorServiceResponse() { ErrorMessage = allTripsResponse.ErrorData?.ToString() });
        }

        private List<TripModel> ConvertToModels(List<TripNetworkModel> tripNetworkModels)
        {
            // Index is 1-based and follows list order, so the first network model gets 1 and the
            // third gets 3.
            var models = new List<TripModel>(tripNetworkModels.Count);
            for (int i = 0; i < tripNetworkModels.Count; i++)
            {
                var tripModel = tripNetworkModels[i].ToModel();
                tripModel.Index = i + 1;
                models.Add(tripModel);
            }

            return models;
        }

        private async Task<bool> HandleResponseAsync(IResult<TripDetailsSearch, ErrorNetworkResponse> response)
        {
            if (response.IsSuccessful)
            {
                // The cursor is the device's UTC clock at handling time, not a server value, and
                // it is written before the storage writes below.
                Xamarin.Essentials.Preferences.Set("lastUpdateTimestamp", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                // Each TripDetails has its stops filtered before it is saved, and the same objects
                // then feed ConvertToModel, so the stored TripModel agrees with the stored
                // details.
                var tripDetails = response.Data.Trips.Select(t =>
                {
                    t.Stops = WithoutCancelledStops(t.Stops);
                    return t;
                });
                // All details writes start together and are awaited before the trip list is
                // written.
                await Task.WhenAll(tripDetails.Select(td => detailsStorage.Update(td, false)));
                var trips = tripDetails.Select(t => t.ConvertToModel()).ToList();
                await tripStorage.AddEntitiesAsync(trips);
            }
            // A failed response writes nothing and leaves the cursor unchanged.
            return response.IsSuccessful;
        }

        /// <summary>The stops without the cancelled ones, numbered anew in their order.</summary>
        private static Dictionary<string, Stop> WithoutCancelledStops(Dictionary<string, Stop> stops)
        {
            // Numbering starts at 0 after sorting by the old StopNumber, so stops 1, 2 and 3 with
            // 2 cancelled become 0 and 1. The Stop objects are renumbered in place, which changes
            // the input dictionary's values too, and the counter runs once because ToDictionary
            // enumerates the chain a single time.
            var ind = 0;
            return stops
            .Where(s => s.Value.StopStatus != StopCompletionStatus.Cancelled)
            .OrderBy(s => s.Value.StopNumber)
            .Select(s => { s.Value.StopNumber = ind++; return s; })
            .ToDictionary(s => s.Key, s => s.Value);
        }

        public async Task<IResult<VehiclePeriod, ErrorServiceResponse>> FetchPeriodAsync()
        {
            var updatedCheckInInfoResponse = await userNetworkService.GetVehicleInfo();
            if (updatedCheckInInfoResponse.IsSuccessful)
            {
                var updatedCheckInInfo = updatedCheckInInfoResponse.Data;
                var allCheckins = await checkinInfoStorage.GetAllAsync();
                var currentCheckInInfo = allCheckins.First();
                // The server's periods are matched against the period id already stored. When none
                // matches, nothing is stored, and the period returned is CurrentVehiclePeriod as
                // the server sent it.
                var currentVehiclePeriod = updatedCheckInInfo.VehiclePeriods.FirstOrDefault(p => p.Id == currentCheckInInfo.CurrentVehiclePeriod.Id);
                if (currentVehiclePeriod != null)
                {
                    updatedCheckInInfo.CurrentVehiclePeriod = currentVehiclePeriod;
                    // Base addresses are looked up by base id in PartnerBasesLocations; a null
                    // list or no matching base leaves the address null.
                    updatedCheckInInfo.CurrentVehiclePeriod.StartBaseAddress = updatedCheckInInfo.PartnerBasesLocations?.FirstOrDefault(b => b.BaseId == updatedCheckInInfo.CurrentVehiclePeriod.StartBaseId)?.Address;
                    updatedCheckInInfo.CurrentVehiclePeriod.EndBaseAddress = updatedCheckInInfo.PartnerBasesLocations?.FirstOrDefault(b => b.BaseId == updatedCheckInInfo.CurrentVehiclePeriod.EndBaseId)?.Address;
                    await checkinInfoStorage.Update(updatedCheckInInfo, false);
                }
                return Result<VehiclePeriod, ErrorServiceResponse>.Success(updatedCheckInInfo.CurrentVehiclePeriod);
            }
            return updatedCheckInInfoResponse.Status == NetworkReponseStatus.NoConnection ? Result<VehiclePeriod, ErrorServiceResponse>.NoConnection() : Result<VehiclePeriod, ErrorServiceResponse>.Failed(new ErrorServiceResponse() { ErrorMessage = updatedCheckInInfoResponse.ErrorData?.ToString() });
        }

        public async Task<IResult<TripDetails, ErrorServiceResponse>> FetchTripDetailsAsync(string tripId)
        {
            // The request holds a list of one id and the first result is taken, so an empty result
            // list would make First throw.
            var tripDetailsResult = (await networkService.GetTripDetailsAsync(new List<string> { tripId })).First();
            if (tripDetailsResult.IsSuccessful)
            {
                tripDetailsResult.Data.Stops = WithoutCancelledStops(tripDetailsResult.Data.Stops);
                await detailsStorage.Update(tripDetailsResult.Data, false);
                return Result<TripDetails, ErrorServiceResponse>.Success(tripDetailsResult.Data);
            }
            // NoConnection is not handled apart here: every failure becomes Failed, with the
            // status name as the message.
            return Result<TripDetails, ErrorServiceResponse>.Failed(new ErrorServiceResponse() { ErrorMessage = tripDetailsResult.Status.ToString() });
        }
    }
}

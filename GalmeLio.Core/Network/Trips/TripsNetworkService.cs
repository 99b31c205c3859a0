/*
 * Loads the vehicle's trip data from the backend through the shared BaseNetworkService: periods in
 * a date range, details for a set of trips, a search by criteria, and incremental updates for one
 * period. Every method builds a RestRequest and returns the typed IResult from ExecuteHttpAsync.
 * Only GetTripDetailsAsync fans out into several requests and gathers their results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network.Trips.Abstraction;
using GalmeLio.Core.Settings.Network;
using RestSharp;

namespace GalmeLio.Core.Network.Trips
{
    public class TripsNetworkService : ITripsNetworkService
    {
        private readonly BaseNetworkService baseNetwork;

        public TripsNetworkService(BaseNetworkService baseNetwork)
        {
            this.baseNetwork = baseNetwork;
        }

        public async Task<IResult<AllTrips, ErrorNetworkResponse>> GetAllTripsAsync(long fromUnixDate, long toUnixDate)
        {
            // Both bounds are sent as decimal strings of the given Unix values; for example,
            // 1700000000 becomes tripsDateFrom=1700000000.
            var allTripsRequest = new RestRequest("/d2g-driver/api/v1/vehicle/periods")
                .AddQueryParameter("tripsDateFrom", fromUnixDate.ToString()) 
                .AddQueryParameter("tripsDateTo", toUnixDate.ToString());

            var allTripsNetworkResponse = await baseNetwork.ExecuteHttpAsync<AllTrips, ErrorNetworkResponse>(allTripsRequest);
            return allTripsNetworkResponse;
        }

        public async Task<List<IResult<TripDetails, ErrorNetworkResponse>>> GetTripDetailsAsync(IEnumerable<string> tripIds)
        {
            var loadDetailsTasks = new List<Task<IResult<TripDetails, ErrorNetworkResponse>>>();

            // One request per id is started on the thread pool without waiting, so all the loads
            // run at once. An empty sequence yields an empty list.
            foreach (var id in tripIds)
            {
                var route = $"/d2g-driver/api/v1/vehicle/trips/{id}";
                var tripDetailsRequest = new RestRequest(route);

                loadDetailsTasks.Add(Task.Run(() => baseNetwork.ExecuteHttpAsync<TripDetails, ErrorNetworkResponse>(tripDetailsRequest)));
            }

            // WhenAll returns results in the order the ids were given, so result i belongs to id
            // i, whatever order the calls finish in.
            var tripDetailsResults = await Task.WhenAll(loadDetailsTasks);

            return tripDetailsResults.ToList();
        }

        public async Task<IResult<TripDetailsSearch, ErrorNetworkResponse>> SearchAsync(SearchRequest searchRequest)
        {
            var route = $"/d2g-driver/api/v1/vehicle/trips/search";
            var tripDetailsRequest = new RestRequest(route, Method.Post)
                .AddJsonBody(searchRequest);

            var tripDetailsResponse = await baseNetwork.ExecuteHttpAsync<TripDetailsSearch, ErrorNetworkResponse>(tripDetailsRequest);
            return tripDetailsResponse;
        }

        public async Task<IResult<TripDetailsSearch, ErrorNetworkResponse>> FetchUpdatesAsync(string periodId, long lastUpdateTimestamp)
        {
            var route = $"/d2g-driver/api/v1/vehicle/trips/period";
            // Asks only for trips of periodId that were updated after lastUpdateTimestamp, with
            // both values passed as query strings.
            var tripDetailsRequest = new RestRequest(route)
                .AddQueryParameter("vehiclePeriodId", periodId)
                .AddQueryParameter("updateAtGreaterThan", lastUpdateTimestamp.ToString());

            var tripDetailsResponse = await baseNetwork.ExecuteHttpAsync<TripDetailsSearch, ErrorNetworkResponse>(tripDetailsRequest);
            return tripDetailsResponse;
        }
    }
}

/*
 * Network reads for trips: a list within a Unix-time range, details for several ids, a search, and
 * updates for a period since a given timestamp.
 */
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalmeLio.Core.Network.Trips.Abstraction
{
    public interface ITripsNetworkService
    {
        Task<IResult<AllTrips, ErrorNetworkResponse>> GetAllTripsAsync(long fromUnixDate, long toUnixDate);

        /// <summary>
        /// Returns one result per requested id, not one combined result, so each entry must be
        /// checked on its own.
        /// </summary>
        Task<List<IResult<TripDetails, ErrorNetworkResponse>>> GetTripDetailsAsync(IEnumerable<string> tripIds);

        Task<IResult<TripDetailsSearch, ErrorNetworkResponse>> SearchAsync(SearchRequest searchRequest);

        Task<IResult<TripDetailsSearch, ErrorNetworkResponse>> FetchUpdatesAsync(string periodId, long lastUpdateTimestamp);
    }
}

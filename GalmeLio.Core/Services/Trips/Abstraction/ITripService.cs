/*
 * Service-level trip access: a live observable of all trips, a one-off list, details by id, and
 * fetches of updated trips, the vehicle period and trip details. Unlike ITripsNetworkService, none
 * of these calls takes a date range, a period id or a timestamp.
 */
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network;
using GalmeLio.Core.Services.Beacon;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Trips.Abstraction
{
    public interface ITripService
    {
        Task<System.IObservable<System.Collections.Generic.IList<TripModel>>> GetAllTripsObservableAsync();

        Task<IResult<List<TripModel>, ErrorServiceResponse>> GetAllTripsAsync();

        Task<IResult<TripDetails, ErrorServiceResponse>> GetTripDetailsAsync(string tripId);

        Task<IResult<TripDetailsSearch, ErrorServiceResponse>> FetchUpdatedTripsAsync();

        Task<IResult<VehiclePeriod, ErrorServiceResponse>> FetchPeriodAsync();

        Task<IResult<TripDetails, ErrorServiceResponse>> FetchTripDetailsAsync(string tripId);
    }
}

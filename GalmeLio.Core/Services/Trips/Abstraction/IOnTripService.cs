/*
 * Service-level trip actions: starting, completing and closing a trip, reporting departure and
 * arrival, reading the current stop info or a trip-info stream, boarding passengers by ticket, and
 * reporting issues. Only StartTripAsync and BoardPassengers take a trip id. Results carry service
 * error data, not network error data.
 */
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using System;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Trips.Abstraction
{
    public interface IOnTripService
    {
        Task<IResult<object, ErrorServiceResponse>> StartTripAsync(string tripId);

        Task<IResult<object, ErrorServiceResponse>> CompleteTripAsync();

        Task<bool> CloseTrip();

        Task<IResult<object, ErrorServiceResponse>> ReportDepartureAsync(bool executeOnline = true);

        Task ReportArrivalAsync();

        Task<TransitInfo> GetCurrentStopInfoAsync();

        Task<IObservable<TransitInfo>> GetCurrentTripInfoObservableAsync();

        Task<IResult<object, ErrorServiceResponse>> BoardPassengers(string tripId, string ticket);

        Task<bool> ReportIssue(string message);
    }
}

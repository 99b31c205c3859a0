/*
 * Network operations for a trip in progress: posting stop and trip status changes, boarding
 * passengers, reporting issues, and reading a trip's status and stops by id. Write calls return an
 * untyped payload, while the two reads return typed data; all carry network error data.
 */
using System.Threading.Tasks;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using Xamarin.Forms;

namespace GalmeLio.Core.Network.Trips.Abstraction
{
    public interface IOnTripNetworkService
    {
        Task<IResult<object, ErrorNetworkResponse>> SetStatusForStop(StopStatusRequest statusRequest);

        Task<IResult<object, ErrorNetworkResponse>> SetStatusForTrip(TripStatusRequest statusRequest);

        Task<IResult<object, ErrorNetworkResponse>> BoardPassengers(BoardingRequest boardingRequest);

        Task<IResult<object, ErrorNetworkResponse>> ReportIssue(ReportIssueRequest issueRequest);

        Task<IResult<TripStatusUpdate, ErrorNetworkResponse>> GetTripStatusAsync(string tripId);

        Task<IResult<TripStops, ErrorNetworkResponse>> GetTripStopsAsync(string tripId);
    }
}

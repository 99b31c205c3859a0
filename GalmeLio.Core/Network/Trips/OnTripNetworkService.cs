/*
 * Sends in-trip driver actions to the backend and reads trip state, each method building one
 * RestRequest and passing it to the shared BaseNetworkService. Stop status changes, trip status
 * changes and boarding use PATCH and pass their request model to AttachIdempotencyKey, while the
 * emergency report is a plain POST. The two readers use GET and return typed results, and the
 * writers return an untyped success value. In every case errors come back as ErrorNetworkResponse
 * inside the IResult.
 */
using System.Threading.Tasks;
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network.Trips.Abstraction;
using GalmeLio.Core.Settings.Network;
using RestSharp;

namespace GalmeLio.Core.Network.Trips
{
    public class OnTripNetworkService : IOnTripNetworkService
    {
        private readonly BaseNetworkService baseNetwork;

        public OnTripNetworkService(BaseNetworkService baseNetwork)
        {
            this.baseNetwork = baseNetwork;
        }

        public async Task<IResult<object, ErrorNetworkResponse>> SetStatusForStop(StopStatusRequest statusRequest)
        {
            // Only Status is serialized as the body; TripId and StopId go into the path.
            var endpoint = $"/d2g-driver/api/v1/vehicle/trips/{statusRequest.TripId}/trip-stops/{statusRequest.StopId}/status";
            var stopStatusRequest = new RestRequest(endpoint, Method.Patch)
                .AddJsonBody(statusRequest.Status)
                .AttachIdempotencyKey(statusRequest);

            var stopStatusNetworkResponse = await baseNetwork.ExecuteHttpAsync<object, ErrorNetworkResponse>(stopStatusRequest);

            return stopStatusNetworkResponse;
        }

        public async Task<IResult<object, ErrorNetworkResponse>> SetStatusForTrip(TripStatusRequest statusRequest)
        {
            // Only Status is serialized as the body; the trip id goes into the path.
            var endpoint = $"/d2g-driver/api/v1/vehicle/trips/{statusRequest.TripId}/status";
            var tripStatusRequest = new RestRequest(endpoint, Method.Patch)
                .AddJsonBody(statusRequest.Status)
                .AttachIdempotencyKey(statusRequest);

            var tripStatusNetworkResponse = await baseNetwork.ExecuteHttpAsync<object, ErrorNetworkResponse>(tripStatusRequest);

            return tripStatusNetworkResponse;
        }

        public async Task<IResult<object, ErrorNetworkResponse>> BoardPassengers(BoardingRequest request)
        {
            // No JSON body is added, so the trip and booking are identified only through the path.
            var endpoint = $"/d2g-driver/api/v1/vehicle/trips/{request.TripId}/boarding/{request.BookingId}";

            var boardingRequest = new RestRequest(endpoint, Method.Patch)
                .AttachIdempotencyKey(request);

            var boardingResponse = await baseNetwork.ExecuteHttpAsync<object, ErrorNetworkResponse>(boardingRequest);

            return boardingResponse;
        }

        public async Task<IResult<object, ErrorNetworkResponse>> ReportIssue(ReportIssueRequest issueRequest)
        {
            // Only EmergencyAlert from the request is sent, and unlike the other writers no
            // idempotency key is attached.
            var emergencyRequest = new RestRequest("/d2g-driver/api/v1/vehicle/emergency", Method.Post)
                .AddJsonBody(issueRequest.EmergencyAlert);

            var emergencyResponse = await baseNetwork.ExecuteHttpAsync<object, ErrorNetworkResponse>(emergencyRequest);

            return emergencyResponse;
        }

        public async Task<IResult<TripStatusUpdate, ErrorNetworkResponse>> GetTripStatusAsync(string tripId)
        {
            // This is the same path as SetStatusForTrip, read with GET instead of PATCH.
            var endpoint = $"/d2g-driver/api/v1/vehicle/trips/{tripId}/status";
            var tripStatusRequest = new RestRequest(endpoint, Method.Get);

            var tripStatusResponse = await baseNetwork.ExecuteHttpAsync<TripStatusUpdate, ErrorNetworkResponse>(tripStatusRequest);
            return tripStatusResponse;
        }

        public async Task<IResult<TripStops, ErrorNetworkResponse>> GetTripStopsAsync(string tripId)
        {
            var endpoint = $"/d2g-driver/api/v1/vehicle/trips/{tripId}/stops";
            // No method is given, so RestSharp's default GET is used.
            var tripStopsRequest = new RestRequest(endpoint);

            var tripStopsResponse = await baseNetwork.ExecuteHttpAsync<TripStops, ErrorNetworkResponse>(tripStopsRequest);

            return tripStopsResponse;
        }
    }
}

/*
 * Sends vehicle positions to the driver backend through the shared BaseNetworkService: a single
 * last-known point by POST, or a batch of route points for one trip by PUT. Each method builds a
 * RestRequest with a JSON body and returns the IResult from ExecuteHttpAsync unchanged, with an
 * untyped success value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Network.Models;
using GalmeLio.Core.Services;
using GalmeLio.Core.Settings.Network;
using RestSharp;

namespace GalmeLio.Core.Network.Beacon
{
    public class BeaconNetworkService : IBeaconNetworkService
    {
        private readonly BaseNetworkService baseNetwork;
        public BeaconNetworkService(BaseNetworkService baseNetwork)
        {
            this.baseNetwork = baseNetwork;
        }

        public async Task<IResult<object, ErrorNetworkResponse>> SendLastKnownLocationAsync(GeoPoint location)
        {
            // The single point is wrapped in a LastKnownLocation model before it is serialized.
            var content = new LastKnownLocation(location);

            var locationsRequest = new RestRequest("/d2g-driver/api/v1/vehicle/location", Method.Post)
                .AddJsonBody(content);

            return await baseNetwork.ExecuteHttpAsync<object, ErrorNetworkResponse>(locationsRequest);
        }

        public async Task<IResult<object, ErrorNetworkResponse>> SendRoutePointsAsync(List<GeoPoint> locations, string tripId)
        {
            // tripId is inserted into the path exactly as given.
            var route = $"/d2g-driver/api/v1/vehicle/trips/{tripId}/route-points";
            var locationsRequest = new RestRequest(route, Method.Put);
            var networkModel = new RoutePoints(locations);

            locationsRequest.AddJsonBody(networkModel);

            return await baseNetwork.ExecuteHttpAsync<object, ErrorNetworkResponse>(locationsRequest);
        }
    }
}

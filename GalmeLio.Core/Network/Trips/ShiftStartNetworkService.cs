/*
 * Tells the backend that the driver's shift starts by sending the whole ShiftStartRequest as JSON
 * in one PATCH through the shared BaseNetworkService, and returns the IResult unchanged. No
 * idempotency key is attached here, unlike ReportShiftEndAsync.
 */
using System.Threading.Tasks;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.ShiftEnd;
using GalmeLio.Core.Network.Trips.Abstraction;
using GalmeLio.Core.Settings.Network;
using RestSharp;

namespace GalmeLio.Core.Network.Trips
{
    public class ShiftStartNetworkService : IShiftStartNetworkService
    {
        private readonly BaseNetworkService baseNetwork;

        public ShiftStartNetworkService(BaseNetworkService baseNetwork)
        {
            this.baseNetwork = baseNetwork;
        }

        public async Task<IResult<object, ErrorNetworkResponse>> ShiftStartAsync(ShiftStartRequest request)
        {
            var shiftStartRequest = new RestRequest("/d2g-driver/api/v1/vehicle/start-shift", Method.Patch)
                .AddJsonBody(request);

            var shiftStartResponse = await baseNetwork.ExecuteHttpAsync<object, ErrorNetworkResponse>(shiftStartRequest);

            return shiftStartResponse;
        }
    }
}

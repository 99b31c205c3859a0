/*
 * Reports the end of a shift to the backend through BaseNetworkService with two PATCH calls: one
 * for arrival at base and one for the shift end itself. Each call serializes its whole request
 * model as JSON and returns the untyped IResult from ExecuteHttpAsync.
 */
using System.Threading.Tasks;
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.ShiftEnd;
using GalmeLio.Core.Network.Trips.Abstraction;
using GalmeLio.Core.Settings.Network;
using RestSharp;

namespace GalmeLio.Core.Network.Trips
{
    public class ShiftEndNetworkService : IShiftEndNetworkService
    {
        private readonly BaseNetworkService baseNetwork;

        public ShiftEndNetworkService(BaseNetworkService baseNetwork)
        {
            this.baseNetwork = baseNetwork;
        }

        public async Task<IResult<object, ErrorNetworkResponse>> ReportArriveToBaseAsync(ArriveToBaseRequest request)
        {
            var arriveToBaseRequest = new RestRequest("/d2g-driver/api/v1/vehicle/arrive-to-base", Method.Patch)
                .AddJsonBody(request);

            var arriveToBaseResponse = await baseNetwork.ExecuteHttpAsync<object, ErrorNetworkResponse>(arriveToBaseRequest);

            return arriveToBaseResponse;
        }

        public async Task<IResult<object, ErrorNetworkResponse>> ReportShiftEndAsync(ShiftEndRequest request)
        {
            // Unlike ReportArriveToBaseAsync, this call also passes the request to
            // AttachIdempotencyKey, and its path is return-to-base rather than a shift-end path.
            var shiftEndRequest = new RestRequest("/d2g-driver/api/v1/vehicle/return-to-base", Method.Patch)
                .AddJsonBody(request)
                .AttachIdempotencyKey(request);

            var shiftEndResponse = await baseNetwork.ExecuteHttpAsync<object, ErrorNetworkResponse>(shiftEndRequest);

            return shiftEndResponse;
        }
    }
}

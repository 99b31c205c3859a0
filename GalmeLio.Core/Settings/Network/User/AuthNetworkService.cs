/*
 * Builds RestSharp requests for driver sign-in, vehicle check-in by license plate and vehicle
 * check-out. Each is handed to the shared BaseNetworkService, and its result is returned
 * unchanged. Results carry the response type on success or an ErrorNetworkResponse otherwise, and
 * NoConnection takes the place of any exception.
 */
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Settings.Network.User.Abstraction;
using RestSharp;
using System.Threading.Tasks;

namespace GalmeLio.Core.Settings.Network.User
{
    public class AuthNetworkService : IAuthNetworkService
    {
        private readonly BaseNetworkService baseNetwork;

        public AuthNetworkService(BaseNetworkService baseNetwork)
        {
            this.baseNetwork = baseNetwork;
        }

        /// <summary>
        /// SignIn request
        /// </summary>
        public async Task<IResult<AuthResponse, ErrorNetworkResponse>> SignInAsync(AuthRequest request)
        {
            // The login path sits under public rather than api. The request object becomes the
            // JSON body that ExecuteHttpAsync serializes again.
            RestRequest authRequest = new RestRequest("/d2g-driver/public/v1/support/driver/login", Method.Post)
                .AddJsonBody(request);
            var authResponse = await baseNetwork.ExecuteHttpAsync<AuthResponse, ErrorNetworkResponse>(authRequest);

            return authResponse;
        }

        /// <summary>
        /// CheckIn to vehicle by its license plate
        /// </summary>
        public async Task<IResult<CheckInInfo, ErrorNetworkResponse>> LicensePlateCheckInAsync(string licensePlate)
        {
            // The plate is wrapped in a LicensePlateCheckInRequest so it is sent as a JSON object,
            // not a bare string. It goes out with whatever Authorization header the shared client
            // holds at that moment.
            RestRequest checkInRequest = new RestRequest("/d2g-driver/api/v1/vehicle/checkin/registration-plate", Method.Post)
                .AddJsonBody(new LicensePlateCheckInRequest() { LicensePlate = licensePlate });
            var checkInResponse = await baseNetwork.ExecuteHttpAsync<CheckInInfo, ErrorNetworkResponse>(checkInRequest);

            return checkInResponse;
        }

        /// <summary>
        /// CheckOut from vehicle
        /// </summary>
        public async Task<IResult<object, ErrorNetworkResponse>> CheckOutAsync()
        {
            // No body is added, so the POST is sent without content. The success payload is
            // deserialized as a plain object and not inspected here.
            RestRequest checkOutRequest = new RestRequest("/d2g-driver/api/v1/vehicle/checkout", Method.Post);
            var checkOutResponse = await baseNetwork.ExecuteHttpAsync<object, ErrorNetworkResponse>(checkOutRequest);
            return checkOutResponse;
        }
    }
}

/*
 * Fetches the driver's profile, vehicle info and operations-zone info, each with a parameterless
 * GET request built with RestSharp and passed to the shared BaseNetworkService, whose result is
 * returned unchanged.
 */
using System;
using System.Threading.Tasks;
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Network.User.Abstraction;
using GalmeLio.Core.Settings.Network;
using RestSharp;

namespace GalmeLio.Core.Network.User
{
    public class UserNetworkService : IUserNetworkService
    {
        /// <summary>
        /// Injected executor that sends all three requests. Its ExecuteHttpAsync decides how
        /// success and ErrorNetworkResponse failures are reported.
        /// </summary>
        private readonly BaseNetworkService baseNetworkService;

        public UserNetworkService(BaseNetworkService baseNetworkService)
        {
            this.baseNetworkService = baseNetworkService;
        }

        #region Implementation of IUserNetworkService

        public async Task<IResult<DriverProfile, ErrorNetworkResponse>> GetDriverProfile()
        {
            var request = new RestRequest("/user/api/v1/driver/profile", Method.Get);
            var response = await baseNetworkService.ExecuteHttpAsync<DriverProfile, ErrorNetworkResponse>(request);

            return response;
        }

        /// <summary>
        /// The vehicle endpoint's response is typed as CheckInInfo, not a separate vehicle type.
        /// </summary>
        public async Task<IResult<CheckInInfo, ErrorNetworkResponse>> GetVehicleInfo()
        {
            // The trailing slash is part of the path as sent, so removing it changes the requested
            // URL.
            var request = new RestRequest("/d2g-driver/api/v1/vehicle/", Method.Get);
            var response = await baseNetworkService.ExecuteHttpAsync<CheckInInfo, ErrorNetworkResponse>(request);

            return response;
        }

        public async Task<IResult<OpsZoneInfo, ErrorNetworkResponse>> GetOpsZoneInfo()
        {
            var request = new RestRequest("/d2g-driver/api/v1/ops-zone", Method.Get);
            var response = await baseNetworkService.ExecuteHttpAsync<OpsZoneInfo, ErrorNetworkResponse>(request);

            return response;
        }

        #endregion
    }
}

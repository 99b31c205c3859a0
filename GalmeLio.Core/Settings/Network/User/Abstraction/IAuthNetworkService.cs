/*
 * Network calls for sign-in, licence-plate check-in and check-out. IAuthService exposes similar
 * operations, but with service error data instead of network error data.
 */
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using System.Threading.Tasks;

namespace GalmeLio.Core.Settings.Network.User.Abstraction
{
    public interface IAuthNetworkService
    {
        Task<IResult<AuthResponse, ErrorNetworkResponse>> SignInAsync(AuthRequest request);

        Task<IResult<CheckInInfo, ErrorNetworkResponse>> LicensePlateCheckInAsync(string licensePlate);

        Task<IResult<object, ErrorNetworkResponse>> CheckOutAsync();
    }
}

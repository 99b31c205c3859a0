/*
 * Authentication and vehicle assignment: sign-in by request or by username, password and plate,
 * shuttle check-in by licence plate, reading check-in info, selecting a vehicle period, checking
 * out, logging out, and status checks.
 */
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using System.Threading.Tasks;

namespace GalmeLio.Core.Settings.Application.User.Abstraction
{
    public interface IAuthService
    {
        Task<IResult<object, ErrorServiceResponse>> SignInAsync(AuthRequest request);

        Task<IResult<object, ErrorServiceResponse>> LoginAsync(string username, string password, string plate);

        Task<IResult<CheckInInfo, ErrorServiceResponse>> ShuttleCheckInAsync(string licensePlate);

        Task<CheckInInfo> GetCheckInAsync();

        Task SelectPeriodAsync(VehiclePeriod period);

        Task<IResult<object, ErrorServiceResponse>> CheckOutAsync();

        Task<IResult<object, ErrorServiceResponse>> LogOutAsync();

        Task<bool> IsShuttleAssigned();

        /// <summary>
        /// Synchronous, unlike IsShuttleAssigned, so it can be checked without awaiting.
        /// </summary>
        bool IsAuthorized();
    }
}

/*
 * Parameterless network reads of the driver profile, vehicle check-in info and ops zone info, each
 * wrapped in a result with network error data.
 */
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using System.Threading.Tasks;

namespace GalmeLio.Core.Network.User.Abstraction
{
    public interface IUserNetworkService
    {
        Task<IResult<DriverProfile, ErrorNetworkResponse>> GetDriverProfile();

        Task<IResult<CheckInInfo, ErrorNetworkResponse>> GetVehicleInfo();

        Task<IResult<OpsZoneInfo, ErrorNetworkResponse>> GetOpsZoneInfo();
    }
}

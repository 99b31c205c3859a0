/*
 * Loads the driver profile; the result has no typed payload, only service error data.
 */
using GalmeLio.Core.Models.Network;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.User.Abstraction
{
    public interface IUserService
    {
        Task<IResult<object, ErrorServiceResponse>> LoadDriverProfile();
    }
}

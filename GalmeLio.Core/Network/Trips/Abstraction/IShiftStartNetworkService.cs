/*
 * Single network call that reports a shift start and returns an untyped result with network error
 * data.
 */
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.ShiftEnd;
using System.Threading.Tasks;

namespace GalmeLio.Core.Network.Trips.Abstraction
{
    public interface IShiftStartNetworkService
    {
        public Task<IResult<object, ErrorNetworkResponse>> ShiftStartAsync(ShiftStartRequest request);
    }
}

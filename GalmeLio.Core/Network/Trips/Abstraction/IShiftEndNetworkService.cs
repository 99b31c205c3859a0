/*
 * Network calls that report a shift end and an arrival at base, each taking its own request object
 * and returning an untyped result.
 */
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.ShiftEnd;
using System.Threading.Tasks;

namespace GalmeLio.Core.Network.Trips.Abstraction
{
    public interface IShiftEndNetworkService
    {
        public Task<IResult<object, ErrorNetworkResponse>> ReportShiftEndAsync(ShiftEndRequest request);

        public Task<IResult<object, ErrorNetworkResponse>> ReportArriveToBaseAsync(ArriveToBaseRequest request);
    }
}

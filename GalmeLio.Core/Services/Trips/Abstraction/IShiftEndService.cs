/*
 * Service operations around a shift: listing partner bases, choosing and reading the start base,
 * reporting shift start, shift end at a given base id, and arrival at base, and reading the
 * vehicle period. Results carry service error data.
 */
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Trips.Abstraction
{
    public interface IShiftEndService
    {
        Task<PartnerBasesLocation> GetSelectedBaseAsync();

        Task<List<PartnerBasesLocation>> GetBasesAsync();

        Task<IResult<object,ErrorServiceResponse>> ReportShiftEndAsync(string baseId);

        Task<IResult<object, ErrorServiceResponse>> ReportArriveToBaseAsync();

        Task SetStartBaseAsync(PartnerBasesLocation @base);

        Task<VehiclePeriod> GetPeriodAsync();

        Task<IResult<object, ErrorServiceResponse>> ShiftStartAsync();
    }
}

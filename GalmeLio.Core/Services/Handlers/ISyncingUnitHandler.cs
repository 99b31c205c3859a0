using GalmeLio.Core.Models.Sync;
using GalmeLio.Core.Models.Trips;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Handlers
{
    ///<summary>
    /// Handle service for sync unit with data.
    ///</summary>
    public interface ISyncingUnitHandler
    {
        /// <summary>
        /// The result tells API-side errors apart from the API being unreachable.
        /// </summary>
        Task<UnitSyncingStatus> HandleUnitAsync(IUnitData data);
    }
}

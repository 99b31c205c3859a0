using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Handlers
{
    ///<summary>
    /// The service allows to change sync service's behavior when process failed with error.
    ///</summary>
    public interface ISyncErrorHandler
    {
        /// <summary>
        /// Takes no error details, so implementations must get any context themselves.
        /// </summary>
        Task<bool> HandleErrorAsync();
    }
}

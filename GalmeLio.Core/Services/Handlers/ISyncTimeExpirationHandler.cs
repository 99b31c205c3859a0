/*
 * Asynchronous handler for sync time expiration that receives untyped data.
 */
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Handlers
{
    public interface ISyncTimeExpirationHandler
    {
        Task HandleTimeExpirationAsync(object data);
    }
}

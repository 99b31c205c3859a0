/*
 * Sorts a network response into success, bad request, unauthorized, no connection or unexpected.
 */
namespace GalmeLio.Core.Models.Network
{
    public enum NetworkReponseStatus
    {
        Success,

        BadRequest,

        Unauthorized,

        NoConnection,

        Unexpected
    }
}

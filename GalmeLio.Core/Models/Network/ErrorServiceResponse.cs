/*
 * Carries an error code and message as two plain strings, with no JSON attributes.
 */
namespace GalmeLio.Core.Models.Network
{
    public class ErrorServiceResponse
    {
        public string ErrorCode { get; set; }

        public string ErrorMessage { get; set; }
    }
}

/*
 * Wraps the outcome of a network call as either data or error data, plus a status. The static
 * factories decide which of the two is filled for each status, and IsSuccessful is true only for
 * Success.
 */
namespace GalmeLio.Core.Models.Network
{
    public class Result<DT, EDT> : IResult<DT, EDT> where DT : class where EDT : class
    {
        private string data;
        public DT Data { get; set; }

        public EDT ErrorData { get; set; }

        public NetworkReponseStatus Status { get; set; }

        public bool IsSuccessful => Status == NetworkReponseStatus.Success;


        public Result(DT data, NetworkReponseStatus status, EDT errorData = null)
        {
            Data = data;
            Status = status;
            ErrorData = errorData;
        }


        public static Result<DT, EDT> Success(DT data)
        {
            return new Result<DT, EDT>(data, NetworkReponseStatus.Success);
        }

        public static Result<DT, EDT> BadRequest(EDT errorData)
        {
            // default(DT) is null because DT is constrained to class, so callers must check Status
            // or IsSuccessful before reading Data.
            return new Result<DT, EDT>(default(DT), NetworkReponseStatus.BadRequest, errorData);
        }

        public static Result<DT, EDT> Failed(EDT errorData)
        {
            return new Result<DT, EDT>(default(DT), NetworkReponseStatus.Unexpected, errorData);
        }

        /// <summary>
        /// Unauthorized and NoConnection carry neither data nor error data, so both stay null.
        /// </summary>
        public static Result<DT, EDT> Unauthorized()
        {
            return new Result<DT, EDT>(default(DT), NetworkReponseStatus.Unauthorized);
        }

        public static Result<DT, EDT> NoConnection()
        {
            return new Result<DT, EDT>(default(DT), NetworkReponseStatus.NoConnection);
        }
    }
}

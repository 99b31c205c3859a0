/*
 * Pairs a data payload and an error payload, both reference types, with a response status and a
 * read-only success flag.
 */
namespace GalmeLio.Core.Models.Network
{
    public interface IResult<DT, EDT> 
        where DT : class
        where EDT : class
    {
        DT Data { get; set; }

        EDT ErrorData { get; set; }

        NetworkReponseStatus Status { get; set; }

        bool IsSuccessful { get; }
    }
}

/*
 * Maps an error body to and from JSON, with each property bound to a camelCase key. ErrorDetails
 * keeps its items as plain objects and Timestamp stays a string, so neither is parsed any further
 * here.
 */
using System.Collections.Generic;

namespace GalmeLio.Core.Models.Network
{
    public class ErrorNetworkResponse
    {
        [Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; }

        [Newtonsoft.Json.JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        [Newtonsoft.Json.JsonProperty("message")]
        public string Message { get; set; }

        [Newtonsoft.Json.JsonProperty("path")]
        public string Path { get; set; }

        [Newtonsoft.Json.JsonProperty("errorDetails")]
        public List<object> ErrorDetails { get; set; }

        [Newtonsoft.Json.JsonProperty("timestamp")]
        public string Timestamp { get; set; }
    }
}

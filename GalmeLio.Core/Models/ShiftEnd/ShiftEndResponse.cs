/*
 * Reads one Guid, the endOfShiftTripId key, from a JSON response body.
 */
using System;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.ShiftEnd
{
    public class ShiftEndResponse
    {
        [JsonProperty("endOfShiftTripId")]
        public Guid EndOfShiftTripId { get; set; }
    }
}

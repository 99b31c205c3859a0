/*
 * Pairs a trip id and a stop id with a status body, and gives each request a new Guid string Id
 * that only the class itself can change.
 */
using System;

namespace GalmeLio.Core.Models.Trips
{
    public class StopStatusRequest : IUnitData
    {
        public string TripId { get; set; }

        public string StopId { get; set; }

        public StopStatus Status { get; set; }

        public string Id { get; private set; }
        
        public StopStatusRequest()
        {
            Id = Guid.NewGuid().ToString();
        }
    }

    /// <summary>
    /// The completion status goes through a custom string enum converter, and the update time stays
    /// a raw long.
    /// </summary>
    public class StopStatus
    {
        [Newtonsoft.Json.JsonProperty("stopStatus")]
        [Newtonsoft.Json.JsonConverter(typeof(JsonStringEnumConverter<StopCompletionStatus>))]
        public StopCompletionStatus Status { get; set; }
        
        [Newtonsoft.Json.JsonProperty("stopStatusUpdateTime")]
        public long StopStatusUpdateTime { get; set; }
    }
}

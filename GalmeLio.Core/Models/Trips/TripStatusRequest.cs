/*
 * Pairs a trip id with a status update body, and each request takes a new Guid string Id.
 */
using System;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Trips
{
    public class TripStatusRequest : IUnitData
    {
        public string TripId { get; set; }
        
        public TripStatusUpdate Status { get; set; }

        public string Id { get; protected set; }

        public TripStatusRequest()
        {
            Id = Guid.NewGuid().ToString();
        }
    }

    /// <summary>
    /// The status goes through a custom string enum converter and the update time stays a raw
    /// Int64. The point is two doubles, which serialize as 0 when not set.
    /// </summary>
    public class TripStatusUpdate
    {
        [JsonProperty("tripStatus")]
        [JsonConverter(typeof(JsonStringEnumConverter<TripCompletionStatus>))]
        public TripCompletionStatus Status { get; set; }

        [JsonProperty("tripStatusUpdateTime")]
        public Int64 TripStatusUpdateTime { get; set; }

        [JsonProperty("pointLatitude")]
        public double PointLatitude { get; set; }

        [JsonProperty("pointLongitude")]
        public double PointLongitude { get; set; }
    }
}

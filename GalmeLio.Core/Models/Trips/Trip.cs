/*
 * Maps a trip's JSON fields one to one and keeps every time and date as a raw long, with no
 * conversion. TripStatus and TripType each use a different custom enum converter, so the two enums
 * are written and read by separate rules.
 */
using System;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Trips
{
    public class Trip
    {
        [JsonProperty("arrivalAddress")]
        public string ArrivalAddress { get; set; }

        [JsonProperty("bookedSeatsNumber")]
        public long BookedSeatsNumber { get; set; }

        [JsonProperty("departureAddress")]
        public string DepartureAddress { get; set; }

        [JsonProperty("estimatedDistance")]
        public long EstimatedDistance { get; set; }

        [JsonProperty("expectedArrivalTime")]
        public long ExpectedArrivalTime { get; set; }

        /// <summary>
        /// The JSON key is expectedDepartureTime even though the property carries a Json suffix,
        /// unlike ExpectedArrivalTime.
        /// </summary>
        [JsonProperty("expectedDepartureTime")]
        public long ExpectedDepartureTimeJson { get; set; }

        [JsonProperty("stopsNumber")]
        public long StopsNumber { get; set; }

        [JsonProperty("tripDate")]
        public long TripDate { get; set; }

        /// <summary>
        /// Newtonsoft parses TripId and VehicleId from their JSON strings into Guid values.
        /// </summary>
        [JsonProperty("tripId")]
        public Guid TripId { get; set; }

        [JsonProperty("tripStartTime")]
        public long TripStartTime { get; set; }

        [JsonProperty("tripStatus")]
        [JsonConverter(typeof(JsonStringEnumConverter<TripCompletionStatus>))]
        public TripCompletionStatus TripStatus { get; set; }

        [JsonProperty("tripStatusChangedTime")]
        public long TripStatusChangedTime { get; set; }

        [JsonProperty("tripType")]
        [JsonConverter(typeof(JsonStringEnumConverterNoChanges<TripType>))]
        public TripType TripType { get; set; }

        [JsonProperty("vehicleId")]
        public Guid VehicleId { get; set; }
    }


}

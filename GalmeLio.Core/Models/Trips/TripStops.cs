/*
 * Maps a trip id to its stops, keyed by string as in TripDetails.Stops.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Trips
{
    public class TripStops
    {
        [Newtonsoft.Json.JsonProperty("tripId")]
        public Guid TripId { get; set; }

        [Newtonsoft.Json.JsonProperty("stops")]
        public Dictionary<string, Stop> Stops { get; set; }
    }
}

/*
 * Holds a list of trip network models and a total count. Its Id is the constant string "AllTrips",
 * so every instance has the same Id.
 */
using System.Collections.Generic;
using GalmeLio.Core.Settings.Base;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Trips
{
    public class AllTrips : IStorageItem
    {
        [JsonProperty("totalCount")]
        public int TotalCount { get; set; }

        [JsonProperty("trips")]
        public List<TripNetworkModel> Trips { get; set; }

        public string Id => nameof(AllTrips);
    }
}

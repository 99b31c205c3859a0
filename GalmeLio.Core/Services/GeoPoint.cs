/*
 * Holds one latitude/longitude reading as an immutable storage item. The constructor stamps it
 * with the current UTC time in Unix milliseconds and gives it a new GUID string as its Id.
 */
using GalmeLio.Core.Settings.Base;
using Newtonsoft.Json;
using System;

namespace GalmeLio.Core.Services
{
    public class GeoPoint : IStorageItem
    {
        [JsonProperty("pointLatitude")]
        public readonly double Latitude;
        [JsonProperty("pointLongitude")]
        public readonly double Longitude;
        [JsonProperty("timestamp")]
        public readonly long TimeStamp;

        public string Id { get; }

        /// <summary>
        /// Contains Latitude, Longitude and Timestamp in UTC unix
        /// </summary>
        public GeoPoint(double lat, double lon)
        {
            Latitude = lat;
            Longitude = lon;
            // This is milliseconds, not seconds, since the Unix epoch. Two points built in the
            // same millisecond share a timestamp, so only Id tells them apart.
            TimeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            Id = Guid.NewGuid().ToString();
        }
    }
}

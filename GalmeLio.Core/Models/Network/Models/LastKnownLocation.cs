/*
 * Copies a GeoPoint's coordinates into two fields that serialize under the current location keys.
 */
using GalmeLio.Core.Services;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Network.Models
{
    public class LastKnownLocation
    {
        /// <summary>
        /// Both fields are readonly, so this is the only place they are set; later changes to the
        /// GeoPoint do not reach this object.
        /// </summary>
        public LastKnownLocation(GeoPoint mark)
        {
            Latitude = mark.Latitude;
            Longitude = mark.Longitude;
        }

        [JsonProperty("currentLocationLatitude")]
        public readonly double Latitude;
        [JsonProperty("currentLocationLongitude")]
        public readonly double Longitude;
    }
}

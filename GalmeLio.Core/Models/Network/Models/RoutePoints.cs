using System.Collections.Generic;
using GalmeLio.Core.Services;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Network.Models
{
    public class RoutePoints
    {
        public RoutePoints(List<GeoPoint> points)
        {
            Points = points;
        }

        /// <summary>
        /// Written under "routePoints". The getter-only property is filled by the constructor.
        /// </summary>
        [JsonProperty("routePoints")]
        public List<GeoPoint> Points { get; }
    }
}

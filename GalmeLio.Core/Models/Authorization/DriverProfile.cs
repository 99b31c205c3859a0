using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Authorization
{
    public class DriverProfile
    {
        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }
    }

    /// <summary>
    /// Timing settings of the operations zone. They are doubles, so fractional values from the
    /// backend are kept.
    /// </summary>
    public class OpsZoneInfo
    {
        /// <summary>
        /// Kept as a string, so any formatting the backend sends is preserved.
        /// </summary>
        [JsonProperty("operationPhoneNumber")]
        public string OperationPhoneNumber { get; set; }

        [JsonProperty("stopWaitingTime")]
        public double StopWaitingTime { get; set; }

        [JsonProperty("vehiclePositionFrequency")]
        public double VehiclePositionFrequency { get; set; }

        [JsonProperty("tripRoutePositionFrequency")]
        public double TripRoutePositionFrequency { get; set; }

        [JsonProperty("tripStartRestrictionTime")]
        public double TripStartRestrictionTime { get; set; }

        [JsonProperty("minTimeBeforeStartOfShift")]
        public double MinTimeBeforeStartOfShift { get; set; }
    }
}

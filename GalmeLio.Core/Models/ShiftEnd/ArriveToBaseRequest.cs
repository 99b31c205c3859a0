/*
 * Holds a vehicle period id and the vehicle's current coordinates as JSON keys. Inheriting
 * UnitData gives every instance a new Guid string Id when it is constructed.
 */
using GalmeLio.Core.Models.Sync;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.ShiftEnd
{
    public class ArriveToBaseRequest : UnitData
    {
        [JsonProperty("vehiclePeriodId")]
        public string VehiclePeriodId { get; set; }

        [JsonProperty("currentVehicleLatitude")]
        public double CurrentVehicleLatitude { get; set; }

        [JsonProperty("currentVehicleLongitude")]
        public double CurrentVehicleLongitude { get; set; }
    }
}

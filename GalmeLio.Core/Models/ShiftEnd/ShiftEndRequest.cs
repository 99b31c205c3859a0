/*
 * Names a base and a vehicle period in JSON, and takes a new random Id from UnitData.
 */
using GalmeLio.Core.Models.Sync;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.ShiftEnd
{
    public class ShiftEndRequest : UnitData
    {
        [JsonProperty("baseId")]
        public string BaseId { get; set; }

        [JsonProperty("vehiclePeriodId")]
        public string VehiclePeriodId { get; set; }
    }
}

/*
 * Carries vehicle period and base ids as JSON keys; its Id comes from the UnitData constructor.
 */
using GalmeLio.Core.Models.Sync;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.ShiftEnd
{
    public class ShiftStartRequest : UnitData
    {
        [JsonProperty("vehiclePeriodId")]
        public string VehiclePeriodId { get; set; }

        [JsonProperty("baseId")]
        public string BaseId { get; set; }
    }
}

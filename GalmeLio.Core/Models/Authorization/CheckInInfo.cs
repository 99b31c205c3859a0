using System.Collections.Generic;
using GalmeLio.Core.Settings.Base;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Authorization
{
    public class CheckInInfo : IStorageItem
    {
        /// <summary>
        /// Storage key taken from the plate and kept out of JSON. Two check-ins with the same plate
        /// share one key.
        /// </summary>
        [JsonIgnore]
        public string Id => LicensePlate;

        [JsonProperty("licensePlate")]
        public string LicensePlate { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("vehicleCapacity")]
        public int VehicleCapacity { get; set; }

        /// <summary>
        /// The status travels as a string through the enum string converter.
        /// </summary>
        [JsonProperty("status")]
        [JsonConverter(typeof(JsonStringEnumConverter<VehicleStatus>))]
        public VehicleStatus Status { get; set; }

        [JsonProperty("vehiclePeriods")]
        public List<VehiclePeriod> VehiclePeriods { get; set; }

        [JsonProperty("currentVehiclePeriod")]
        public VehiclePeriod CurrentVehiclePeriod { get; set; }

        [JsonProperty("partnerBasesLocations")]
        public List<PartnerBasesLocation> PartnerBasesLocations { get; set; }
    }

    public class VehiclePeriod
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Nullable, so a period can have no state at all.
        /// </summary>
        [JsonProperty("state")]
        [JsonConverter(typeof(JsonStringEnumConverter<PeriodStatus>))]
        public PeriodStatus? State { get; set; }

        [JsonProperty("current")]
        public bool Current { get; set; }

        [JsonProperty("startBaseId")]
        public string StartBaseId { get; set; }

        [JsonProperty("startBaseName")]
        public string StartBaseName { get; set; }

        [JsonProperty("startBaseAddress")]
        public string StartBaseAddress { get; set; }

        /// <summary>
        /// Coordinates are stored as the strings received and must be parsed before use.
        /// </summary>
        [JsonProperty("startBaseLatitude")]
        public string StartBaseLatitude { get; set; }

        [JsonProperty("startBaseLongitude")]
        public string StartBaseLongitude { get; set; }

        [JsonProperty("endBaseId")]
        public string EndBaseId { get; set; }

        [JsonProperty("endBaseAddress")]
        public string EndBaseAddress { get; set; }

        /// <summary>
        /// Nullable, unlike PeriodEndDateTime. For a plain long, a JSON null fails deserialization
        /// and a missing field leaves 0.
        /// </summary>
        [JsonProperty("actualShiftStarted")]
        public long? ActualShiftStarted { get; set; }

        [JsonProperty("periodEndDateTime")]
        public long PeriodEndDateTime { get; set; }
    }

    public class PartnerBasesLocation : IStorageItem
    {
        /// <summary>
        /// Storage key, taken from BaseId and kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public string Id => BaseId;

        [JsonProperty("baseId")]
        public string BaseId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("latitude")]
        public string Latitude { get; set; }

        [JsonProperty("longitude")]
        public string Longitude { get; set; }
    }
}

/*
 * Nests a single notice string under EmergencyAlert; the outer property has no JsonProperty
 * attribute.
 */
namespace GalmeLio.Core.Models.Trips
{
    public class ReportIssueRequest
    {
        public EmergencyAlert EmergencyAlert { get; set; }
    }

    public class EmergencyAlert
    {
        [Newtonsoft.Json.JsonProperty("notice")]
        public string Notice { get; set; }
    }
}

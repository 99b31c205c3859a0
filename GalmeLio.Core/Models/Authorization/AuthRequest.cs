using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Authorization
{
    /// <summary>
    /// Login body. The JsonProperty names are the wire names the backend reads.
    /// </summary>
    public class AuthRequest
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("vehicleRegistrationPlate")]
        public string VehicleRegistrationPlate { get; set; }

        [JsonProperty("appVersion")]
        public string AppVersion { get; set; }
    }

    /// <summary>
    /// Only the access token is read. Any other fields in the response are ignored.
    /// </summary>
    public class AuthResponse
    {
        [JsonProperty("accessToken")]
        public string AccessToken { get; set; }
    }

    /// <summary>
    /// Body that sends a licence plate for vehicle check-in.
    /// </summary>
    public class LicensePlateCheckInRequest
    {
        [JsonProperty("licensePlate")]
        public string LicensePlate { get; set; }
    }
}

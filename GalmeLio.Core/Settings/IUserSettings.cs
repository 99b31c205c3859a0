/*
 * User-specific settings: access token, username, licence plate, operations phone number and
 * several numeric timing values, plus a clear operation. Extending INotifyPropertyChanged lets
 * consumers react when a setting changes.
 */
using System.ComponentModel;

namespace GalmeLio.Core.Settings
{
    public interface IUserSettings : INotifyPropertyChanged
    {
        string AccessToken { get; set; }

        string Username { get; set; }

        string LicensePlate { get; set; }

        string OperationPhoneNumber { get; set; }

        double StopWaitingTime { get; set; }

        double VehiclePositionFrequency { get; set; }

        double TripRoutePositionFrequency { get; set; } 

        double TripStartRestrictionTime { get; set; }

        double MinTimeBeforeStartOfShift { get; set; }

        void ClearSettings();
    }
}

namespace GalmeLio.Core.Constants.Analytics
{
    /// <summary>Names of the analytics events the app tracks.</summary>
    public static class Events
    {
        /// <summary>
        /// Each value is what analytics records, so changing a value starts a new event series. The
        /// suffixes _S, _F and _OF mark variants of one action that are tracked as separate events.
        /// </summary>
        public const string BeaconStarted = "BeaconStarted";
        public const string BoardingManual_F = "BoardingManual_F";
        public const string BoardingManual_S = "BoardingManual_S";
        public const string BoardingScan_F = "BoardingScan_F";
        public const string BoardingScan_S = "BoardingScan_S";
        public const string Call = "Call";
        public const string CompleteTrip_F = "CompleteTrip_F";
        public const string CompleteTrip_OF = "CompleteTrip_OF";
        public const string DisabledCamera = "DisabledCamera";
        public const string DisabledGPS = "DisabledGPS";
        public const string DriverCheckinCamera_F = "DriverCheckinCamera_F";
        public const string DriverCheckinCamera_OF = "DriverCheckinCamera_OF";
        public const string DriverCheckinCamera_S = "DriverCheckinCamera_S";
        public const string DriverCheckinManual_F = "DriverCheckinManual_F";
        public const string DriverCheckinManual_OF = "DriverCheckinManual_OF";
        public const string DriverCheckinManual_S = "DriverCheckinManual_S";
        /// <summary>
        /// FromBackground and ToBackground are a pair, one for each direction of an app state
        /// change.
        /// </summary>
        public const string FromBackground = "FromBackground";
        public const string Login_F = "Login_F";
        public const string Login_OF = "Login_OF";
        public const string Login_S = "Login_S";
        public const string Logout_F = "Logout_F";
        public const string Logout_OF = "Logout_OF";
        public const string Logout_S = "Logout_S";
        public const string MapZoom = "MapZoom";
        public const string RefreshData_OF = "RefreshData_OF";
        public const string ReportArrival_F = "ReportArrival_F";
        public const string ReportArrival_OF = "ReportArrival_OF";
        public const string ReportArrival_S = "ReportArrival_S";
        public const string ReportDeparture_F = "ReportDeparture_F";
        public const string ReportDeparture_OF = "ReportDeparture_OF";
        public const string ReportDeparture_S = "ReportDeparture_S";
        public const string SelectLanguage = "SelectLanguage";
        public const string ShowNavigator_F = "ShowNavigator_F";
        public const string ShowPinInfo = "ShowPinInfo";
        public const string StartTripFromDetails_F = "StartTripFromDetails_F";
        public const string StartTripFromDetails_S = "StartTripFromDetails_S";
        public const string ToBackground = "ToBackground";
        /// <summary>
        /// The recorded value is spelled differently from the constant's name. Anything that
        /// matches events matches on the value.
        /// </summary>
        public const string WithoutBooking = "WithouBooking";
    }
}

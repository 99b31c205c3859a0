namespace GalmeLio.Core.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Localization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Localization() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GalmeLio.Core.Resources.Localization", typeof(Localization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Driver Login.
        /// </summary>
        public static string DriverLoginHeader {
            get {
                return ResourceManager.GetString("DriverLoginHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Username.
        /// </summary>
        public static string Username {
            get {
                return ResourceManager.GetString("Username", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Password.
        /// </summary>
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Login.
        /// </summary>
        public static string LoginButton {
            get {
                return ResourceManager.GetString("LoginButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на View past trips.
        /// </summary>
        public static string PastTripLabel {
            get {
                return ResourceManager.GetString("PastTripLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Warning.
        /// </summary>
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Incorrect combination of username and password. Please, try again..
        /// </summary>
        public static string InvalidCredentials {
            get {
                return ResourceManager.GetString("InvalidCredentials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check your internet connection. It looks like the server is temporary busy..
        /// </summary>
        public static string NoConnection {
            get {
                return ResourceManager.GetString("NoConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Select Shuttle.
        /// </summary>
        public static string SelectShuttleHeader {
            get {
                return ResourceManager.GetString("SelectShuttleHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Vehicle Number.
        /// </summary>
        public static string LicensePlate {
            get {
                return ResourceManager.GetString("LicensePlate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Confirm.
        /// </summary>
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Confirmation.
        /// </summary>
        public static string Confirmation {
            get {
                return ResourceManager.GetString("Confirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ok.
        /// </summary>
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Try again.
        /// </summary>
        public static string TryAgain {
            get {
                return ResourceManager.GetString("TryAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cancel.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scan Shuttle Code.
        /// </summary>
        public static string ScanQRCode {
            get {
                return ResourceManager.GetString("ScanQRCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enter Code Manually.
        /// </summary>
        public static string EnterManually {
            get {
                return ResourceManager.GetString("EnterManually", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Selected Vehicle Number is {0}. Is it correct?.
        /// </summary>
        public static string ConfirmShuttleFormat {
            get {
                return ResourceManager.GetString("ConfirmShuttleFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to check in shuttle.
        /// </summary>
        public static string FailedCheckIn {
            get {
                return ResourceManager.GetString("FailedCheckIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на My trips.
        /// </summary>
        public static string AllTripsTitle {
            get {
                return ResourceManager.GetString("AllTripsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No assigned trips.
        /// </summary>
        public static string NoAssignedTrips {
            get {
                return ResourceManager.GetString("NoAssignedTrips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на View past trips.
        /// </summary>
        public static string ShowPastTripsButton {
            get {
                return ResourceManager.GetString("ShowPastTripsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Hide past trips.
        /// </summary>
        public static string HidePastTripsButton {
            get {
                return ResourceManager.GetString("HidePastTripsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Set as &apos;Start&apos;.
        /// </summary>
        public static string BecomeStart {
            get {
                return ResourceManager.GetString("BecomeStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Selleria needs access to the camera for pass booking qr code.
        /// </summary>
        public static string CameraUsageDescription {
            get {
                return ResourceManager.GetString("CameraUsageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Selleria need this to share your GPS location in order to manage and schedule trips.
        /// </summary>
        public static string LocationUsageDescription {
            get {
                return ResourceManager.GetString("LocationUsageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Permission isn&apos;t granted.
        /// </summary>
        public static string PermissionIsntGranted {
            get {
                return ResourceManager.GetString("PermissionIsntGranted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Selleria need access to the camera for boarding passenger. You can allow it via Settings..
        /// </summary>
        public static string AccessCamera {
            get {
                return ResourceManager.GetString("AccessCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Selleria need access to device location to continue.
        /// </summary>
        public static string AccessLocation {
            get {
                return ResourceManager.GetString("AccessLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can allow it via Settings..
        /// </summary>
        public static string AllowItViaSettings {
            get {
                return ResourceManager.GetString("AllowItViaSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open Settings.
        /// </summary>
        public static string OpenSettings {
            get {
                return ResourceManager.GetString("OpenSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Logged in as.
        /// </summary>
        public static string LoggedInAs {
            get {
                return ResourceManager.GetString("LoggedInAs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Trip list.
        /// </summary>
        public static string ChangeUser {
            get {
                return ResourceManager.GetString("ChangeUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You will be logged out and all changes will be lost. Are you sure you want to proceed?.
        /// </summary>
        public static string LogOutQuestion {
            get {
                return ResourceManager.GetString("LogOutQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Log Out.
        /// </summary>
        public static string LogOut {
            get {
                return ResourceManager.GetString("LogOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Left Time.
        /// </summary>
        public static string LeftTime {
            get {
                return ResourceManager.GetString("LeftTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Start.
        /// </summary>
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Finish.
        /// </summary>
        public static string Finish {
            get {
                return ResourceManager.GetString("Finish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Stops.
        /// </summary>
        public static string Stops {
            get {
                return ResourceManager.GetString("Stops", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Report Bus Arrival.
        /// </summary>
        public static string ReportArrivalButton {
            get {
                return ResourceManager.GetString("ReportArrivalButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Distance left.
        /// </summary>
        public static string DistanceLeft {
            get {
                return ResourceManager.GetString("DistanceLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Arrival Time.
        /// </summary>
        public static string ArrivalTime {
            get {
                return ResourceManager.GetString("ArrivalTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Passengers.
        /// </summary>
        public static string Passengers {
            get {
                return ResourceManager.GetString("Passengers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Boarding ({0}/{1}).
        /// </summary>
        public static string BoardingTitleFormat {
            get {
                return ResourceManager.GetString("BoardingTitleFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Boarding.
        /// </summary>
        public static string BoardingTitle {
            get {
                return ResourceManager.GetString("BoardingTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Report Bus Departure.
        /// </summary>
        public static string ReportDeparture {
            get {
                return ResourceManager.GetString("ReportDeparture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scan Booking Code.
        /// </summary>
        public static string ScanBooking {
            get {
                return ResourceManager.GetString("ScanBooking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enter Code Manually.
        /// </summary>
        public static string EnterBooking {
            get {
                return ResourceManager.GetString("EnterBooking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Booking No:.
        /// </summary>
        public static string BookingId {
            get {
                return ResourceManager.GetString("BookingId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unable to scan QR code. Make sure ticket screen is bright enough..
        /// </summary>
        public static string QRHint {
            get {
                return ResourceManager.GetString("QRHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Trip Details.
        /// </summary>
        public static string TripDetailsTitle {
            get {
                return ResourceManager.GetString("TripDetailsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на On a Trip.
        /// </summary>
        public static string OnATrip {
            get {
                return ResourceManager.GetString("OnATrip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Drop Off Passengers.
        /// </summary>
        public static string DropOffTitle {
            get {
                return ResourceManager.GetString("DropOffTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Complete Trip.
        /// </summary>
        public static string CompleteTripButton {
            get {
                return ResourceManager.GetString("CompleteTripButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Location sharing started..
        /// </summary>
        public static string LocationSharingMessage {
            get {
                return ResourceManager.GetString("LocationSharingMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ticket info.
        /// </summary>
        public static string TicketInfoTitle {
            get {
                return ResourceManager.GetString("TicketInfoTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Adult.
        /// </summary>
        public static string Adult {
            get {
                return ResourceManager.GetString("Adult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Adults.
        /// </summary>
        public static string Adults {
            get {
                return ResourceManager.GetString("Adults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Child.
        /// </summary>
        public static string Child {
            get {
                return ResourceManager.GetString("Child", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Children.
        /// </summary>
        public static string Children {
            get {
                return ResourceManager.GetString("Children", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Extra Luggage.
        /// </summary>
        public static string ExtraLuggage {
            get {
                return ResourceManager.GetString("ExtraLuggage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Booking info.
        /// </summary>
        public static string BookingInfoTitle {
            get {
                return ResourceManager.GetString("BookingInfoTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scheduled.
        /// </summary>
        public static string TripStatusAssigned {
            get {
                return ResourceManager.GetString("TripStatusAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Status:.
        /// </summary>
        public static string StatusLabel {
            get {
                return ResourceManager.GetString("StatusLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Num of Passengers:.
        /// </summary>
        public static string PasengersLabel {
            get {
                return ResourceManager.GetString("PasengersLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Num of Luggage:.
        /// </summary>
        public static string LuggageLabel {
            get {
                return ResourceManager.GetString("LuggageLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Num of Infant:.
        /// </summary>
        public static string InfantLabel {
            get {
                return ResourceManager.GetString("InfantLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Num of Infants:.
        /// </summary>
        public static string InfantsLabel {
            get {
                return ResourceManager.GetString("InfantsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Trip Number.
        /// </summary>
        public static string TripNumberLabel {
            get {
                return ResourceManager.GetString("TripNumberLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Date.
        /// </summary>
        public static string DateLabel {
            get {
                return ResourceManager.GetString("DateLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Pick up time:.
        /// </summary>
        public static string PickUpTimeLabel {
            get {
                return ResourceManager.GetString("PickUpTimeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Extras:.
        /// </summary>
        public static string ExtrasLabel {
            get {
                return ResourceManager.GetString("ExtrasLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure you want to notify the operator about the current status of your vehicle and passengers?.
        /// </summary>
        public static string SendIssueReportConfirmation {
            get {
                return ResourceManager.GetString("SendIssueReportConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Report an Issue.
        /// </summary>
        public static string ReportIssueTitle {
            get {
                return ResourceManager.GetString("ReportIssueTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The operator has been notified..
        /// </summary>
        public static string ReportIssueSuccessful {
            get {
                return ResourceManager.GetString("ReportIssueSuccessful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на We are sorry but the report wasn&apos;t send. Client support has been notified. Please try again..
        /// </summary>
        public static string ReportIssueFailed {
            get {
                return ResourceManager.GetString("ReportIssueFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error.
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Crash.
        /// </summary>
        public static string Crash {
            get {
                return ResourceManager.GetString("Crash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bus Breakdown.
        /// </summary>
        public static string BusBreakdown {
            get {
                return ResourceManager.GetString("BusBreakdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Something went terribly wrong and the client support has been notified! We are sorry for the inconvenience..
        /// </summary>
        public static string ReportIssueMessage {
            get {
                return ResourceManager.GetString("ReportIssueMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Play Market.
        /// </summary>
        public static string PlayMarket {
            get {
                return ResourceManager.GetString("PlayMarket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на App Store.
        /// </summary>
        public static string AppStore {
            get {
                return ResourceManager.GetString("AppStore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на There is no Waze app installed..
        /// </summary>
        public static string WazeNotFound {
            get {
                return ResourceManager.GetString("WazeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open in Waze.
        /// </summary>
        public static string OpenWaze {
            get {
                return ResourceManager.GetString("OpenWaze", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на There is no TomTomGO app installed..
        /// </summary>
        public static string TomTomNotFound {
            get {
                return ResourceManager.GetString("TomTomNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The value must have a wrong format..
        /// </summary>
        public static string WrongFormat {
            get {
                return ResourceManager.GetString("WrongFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Booking isn&apos;t found.
        /// </summary>
        public static string BoardingIdNotFound {
            get {
                return ResourceManager.GetString("BoardingIdNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Passenger has been boarded before..
        /// </summary>
        public static string AlreadyBoarded {
            get {
                return ResourceManager.GetString("AlreadyBoarded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Passenger has been boarded.
        /// </summary>
        public static string BoardedSuccessfully {
            get {
                return ResourceManager.GetString("BoardedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Trip cannot be completed. There are unboarded passengers..
        /// </summary>
        public static string DepartTooEarly {
            get {
                return ResourceManager.GetString("DepartTooEarly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot trip because of no passengers.
        /// </summary>
        public static string DepartWithoutPassengers {
            get {
                return ResourceManager.GetString("DepartWithoutPassengers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Pending.
        /// </summary>
        public static string BookingStatusNew {
            get {
                return ResourceManager.GetString("BookingStatusNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cancelled.
        /// </summary>
        public static string BookingStatusCanceled {
            get {
                return ResourceManager.GetString("BookingStatusCanceled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Boarded.
        /// </summary>
        public static string BookingStatusBoarded {
            get {
                return ResourceManager.GetString("BookingStatusBoarded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No Show.
        /// </summary>
        public static string BookingStatusNoShow {
            get {
                return ResourceManager.GetString("BookingStatusNoShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Completed.
        /// </summary>
        public static string BookingStatusCompleted {
            get {
                return ResourceManager.GetString("BookingStatusCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Force Majeure.
        /// </summary>
        public static string BookingStatusForceMajeure {
            get {
                return ResourceManager.GetString("BookingStatusForceMajeure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Arrived.
        /// </summary>
        public static string StopStatusArrived {
            get {
                return ResourceManager.GetString("StopStatusArrived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Departed.
        /// </summary>
        public static string StopStatusDeparted {
            get {
                return ResourceManager.GetString("StopStatusDeparted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open.
        /// </summary>
        public static string TripStatusOpen {
            get {
                return ResourceManager.GetString("TripStatusOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на In Process.
        /// </summary>
        public static string TripStatusInProcess {
            get {
                return ResourceManager.GetString("TripStatusInProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Waiting Assignment.
        /// </summary>
        public static string TripStatusWaitingAssignment {
            get {
                return ResourceManager.GetString("TripStatusWaitingAssignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ready For Trip.
        /// </summary>
        public static string TripStatusReadyForTrip {
            get {
                return ResourceManager.GetString("TripStatusReadyForTrip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Closed for Bookings.
        /// </summary>
        public static string TripStatusClosedForBookings {
            get {
                return ResourceManager.GetString("TripStatusClosedForBookings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Choose your preferred language:.
        /// </summary>
        public static string ChooseYourLanguage {
            get {
                return ResourceManager.GetString("ChooseYourLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Apply.
        /// </summary>
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Vehicle Number isn&apos;t found..
        /// </summary>
        public static string VehicleNotFound {
            get {
                return ResourceManager.GetString("VehicleNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Assigned to another trip. Current trip should be completed first..
        /// </summary>
        public static string VehicleIsAssigned {
            get {
                return ResourceManager.GetString("VehicleIsAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Currently unavailable due to maintenance..
        /// </summary>
        public static string VehicleIsOnHold {
            get {
                return ResourceManager.GetString("VehicleIsOnHold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Vehicle has been deactivated..
        /// </summary>
        public static string VehicleIsInactive {
            get {
                return ResourceManager.GetString("VehicleIsInactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check-in failed: selected vehicle already checked-in..
        /// </summary>
        public static string VehicleAlreadyCheckIn {
            get {
                return ResourceManager.GetString("VehicleAlreadyCheckIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check-in failed: selected wheelchair van already in use by other driver..
        /// </summary>
        public static string VehicleAlreadyCheckInToAnother {
            get {
                return ResourceManager.GetString("VehicleAlreadyCheckInToAnother", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check-in failed: selected vehicle registered in other ops zone..
        /// </summary>
        public static string VehicleOtherOpsZone {
            get {
                return ResourceManager.GetString("VehicleOtherOpsZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check-in failed: shuttle already in use by other driver..
        /// </summary>
        public static string VehicleInOtherDriver {
            get {
                return ResourceManager.GetString("VehicleInOtherDriver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на An update is available.
        /// </summary>
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на An update to GalmeLio is available. Please, install the app to continue using it..
        /// </summary>
        public static string UpdateMessage {
            get {
                return ResourceManager.GetString("UpdateMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check your internet connection. It looks like the server is temporary busy..
        /// </summary>
        public static string CheckInternetToStartTrip {
            get {
                return ResourceManager.GetString("CheckInternetToStartTrip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check your internet connection.
        /// </summary>
        public static string CheckInternetConnection {
            get {
                return ResourceManager.GetString("CheckInternetConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unable to report an arrival. It looks like the server is temporary busy..
        /// </summary>
        public static string UnableToReportArrival {
            get {
                return ResourceManager.GetString("UnableToReportArrival", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Drop Off Passengers ({0}/{1}).
        /// </summary>
        public static string DropOffTitleFormat {
            get {
                return ResourceManager.GetString("DropOffTitleFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check GPS dialog.
        /// </summary>
        public static string CheckGPS {
            get {
                return ResourceManager.GetString("CheckGPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GPS is required for correct trips by order.
        ///To proceed further please, enable GPS..
        /// </summary>
        public static string EnableGPSAlert {
            get {
                return ResourceManager.GetString("EnableGPSAlert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enable GPS.
        /// </summary>
        public static string EnableGPS {
            get {
                return ResourceManager.GetString("EnableGPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please turn on the camera to scan the QR code.
        ///You can turn it off later if you want..
        /// </summary>
        public static string EnableСameraAlert {
            get {
                return ResourceManager.GetString("EnableСameraAlert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enable camera.
        /// </summary>
        public static string EnableСamera {
            get {
                return ResourceManager.GetString("EnableСamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Continue without camera.
        /// </summary>
        public static string ContinueWithoutCamera {
            get {
                return ResourceManager.GetString("ContinueWithoutCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Next Trip.
        /// </summary>
        public static string NextTrip {
            get {
                return ResourceManager.GetString("NextTrip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Call the operator.
        /// </summary>
        public static string CallOperator {
            get {
                return ResourceManager.GetString("CallOperator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Abandoned.
        /// </summary>
        public static string Abandoned {
            get {
                return ResourceManager.GetString("Abandoned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Manually completed.
        /// </summary>
        public static string ManuallyCompleted {
            get {
                return ResourceManager.GetString("ManuallyCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Pass.
        /// </summary>
        public static string BookingAlias {
            get {
                return ResourceManager.GetString("BookingAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Booking %1 isn&apos;t found.
        ///
        ///Please, enter another booking number..
        /// </summary>
        public static string BookingNotFound {
            get {
                return ResourceManager.GetString("BookingNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Refresh.
        /// </summary>
        public static string RefreshData {
            get {
                return ResourceManager.GetString("RefreshData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Files are Syncronizing. Please wait….
        /// </summary>
        public static string Syncronizing {
            get {
                return ResourceManager.GetString("Syncronizing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unable to refresh the trips..
        /// </summary>
        public static string UnableRefreshData {
            get {
                return ResourceManager.GetString("UnableRefreshData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Your trip was cancelled by the operator. If you have any questions, please contact the Client Support. Is there anything else you want to do with this app?.
        /// </summary>
        public static string TripCanceledByOperator {
            get {
                return ResourceManager.GetString("TripCanceledByOperator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Your trip was cancelled by the operator. If you have any questions, please contact the Client Support..
        /// </summary>
        public static string TripCanceledByOperatorLogout {
            get {
                return ResourceManager.GetString("TripCanceledByOperatorLogout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Your vehicle has been unassigned from all the trips by the operator. If you have any questions, please contact the Client Support..
        /// </summary>
        public static string VehicleUnassignedByOperatorLogout {
            get {
                return ResourceManager.GetString("VehicleUnassignedByOperatorLogout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Something went wrong, unable to sync the app at the moment. Please, try again..
        /// </summary>
        public static string CompleteTripSyncFailure {
            get {
                return ResourceManager.GetString("CompleteTripSyncFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на It looks like there is no internet connection. &lt;BR&gt;This trip will be completed automatically once you regain the connection. &lt;BR&gt;After that you could proceed with other trips..
        /// </summary>
        public static string CompleteTripConnectivityIssue {
            get {
                return ResourceManager.GetString("CompleteTripConnectivityIssue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на It looks like there is no internet connection. &lt;BR&gt;Trip will be automatically started once you regain the connection. &lt;BR&gt;Please, close and re-open the app.
        /// </summary>
        public static string StartTripConnectivityIssue {
            get {
                return ResourceManager.GetString("StartTripConnectivityIssue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Something went wrong, unable to start the trip at the moment.
        ///Try to start it again once you are at the first stop..
        /// </summary>
        public static string StartTripGeneralFailure {
            get {
                return ResourceManager.GetString("StartTripGeneralFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can report an actual arrival only within 20 minutes of the scheduled pickup time..
        /// </summary>
        public static string CannotReportArrivalEarlier {
            get {
                return ResourceManager.GetString("CannotReportArrivalEarlier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на About.
        /// </summary>
        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на App version:.
        /// </summary>
        public static string AppVersion {
            get {
                return ResourceManager.GetString("AppVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на About App.
        /// </summary>
        public static string AboutApp {
            get {
                return ResourceManager.GetString("AboutApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This application was developed by Selleria for drivers of wheelchair shuttle transportation operators..
        /// </summary>
        public static string AboutAppDescription {
            get {
                return ResourceManager.GetString("AboutAppDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scan Ticket.
        /// </summary>
        public static string ScanTicketButton {
            get {
                return ResourceManager.GetString("ScanTicketButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на End Shift.
        /// </summary>
        public static string ShiftEnd {
            get {
                return ResourceManager.GetString("ShiftEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure that would like to finish the shift?.
        /// </summary>
        public static string InitShiftEndConfirmation {
            get {
                return ResourceManager.GetString("InitShiftEndConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на End the shift.
        /// </summary>
        public static string ShiftEndButton {
            get {
                return ResourceManager.GetString("ShiftEndButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Return to trips.
        /// </summary>
        public static string ReturnToTripsButton {
            get {
                return ResourceManager.GetString("ReturnToTripsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure that you got the correct vehicle and want to check into another shift?.
        /// </summary>
        public static string ReturnToTripsConfirmation {
            get {
                return ResourceManager.GetString("ReturnToTripsConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure that you finished your shift?.
        /// </summary>
        public static string ShiftEndConfirmation {
            get {
                return ResourceManager.GetString("ShiftEndConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на There is no Bases in the Operation&apos;s Zone!  
        ///Please contact the operator. Selection of Vehicle is currently unavailable..
        /// </summary>
        public static string EmptyBasesListAlert {
            get {
                return ResourceManager.GetString("EmptyBasesListAlert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shift start time.
        /// </summary>
        public static string ShiftStartTime {
            get {
                return ResourceManager.GetString("ShiftStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shift end time.
        /// </summary>
        public static string ShiftEndTime {
            get {
                return ResourceManager.GetString("ShiftEndTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This base haven&apos;t got an address..
        /// </summary>
        public static string NoDepotAddress {
            get {
                return ResourceManager.GetString("NoDepotAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Start Shift.
        /// </summary>
        public static string StartShiftButton {
            get {
                return ResourceManager.GetString("StartShiftButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на End Shift.
        /// </summary>
        public static string EndShiftButton {
            get {
                return ResourceManager.GetString("EndShiftButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Are you sure that you have selected the correct vehicle and want to check into this shift?.
        /// </summary>
        public static string ShiftConfirmation {
            get {
                return ResourceManager.GetString("ShiftConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Vehicle&apos;s Depot.
        /// </summary>
        public static string VehicleDepot {
            get {
                return ResourceManager.GetString("VehicleDepot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Click to Show address.
        /// </summary>
        public static string SelectDepotAddress {
            get {
                return ResourceManager.GetString("SelectDepotAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot start shift. You will be logged out after clicking OK..
        /// </summary>
        public static string CannotStartShift {
            get {
                return ResourceManager.GetString("CannotStartShift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Choose your duty:.
        /// </summary>
        public static string ChooseShift {
            get {
                return ResourceManager.GetString("ChooseShift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Trips count:.
        /// </summary>
        public static string TripsCount {
            get {
                return ResourceManager.GetString("TripsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Current.
        /// </summary>
        public static string Current {
            get {
                return ResourceManager.GetString("Current", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Next.
        /// </summary>
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Start Now.
        /// </summary>
        public static string StartNow {
            get {
                return ResourceManager.GetString("StartNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you really want to start the shift?.
        /// </summary>
        public static string DepotConfirmation {
            get {
                return ResourceManager.GetString("DepotConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Yes.
        /// </summary>
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No.
        /// </summary>
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No assigned shifts.
        /// </summary>
        public static string NoAssignedShifts {
            get {
                return ResourceManager.GetString("NoAssignedShifts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shift has started successfully. Navigates to trips screen.
        /// </summary>
        public static string ShiftStartedSuccessful {
            get {
                return ResourceManager.GetString("ShiftStartedSuccessful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The shift started at.
        /// </summary>
        public static string ShiftStartedAt {
            get {
                return ResourceManager.GetString("ShiftStartedAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Flight Number.
        /// </summary>
        public static string FlightNumberLabel {
            get {
                return ResourceManager.GetString("FlightNumberLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на It looks like your shift isn&apos;t over!
        ///
        ///Please, complete or unassign all trips of your current duty before going off duty..
        /// </summary>
        public static string EarlyShiftEndMessage {
            get {
                return ResourceManager.GetString("EarlyShiftEndMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Plate Number.
        /// </summary>
        public static string PlateNumber {
            get {
                return ResourceManager.GetString("PlateNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Vehicle&apos;s not registered in Selleria. Contact the Selleria&apos;s ops!.
        /// </summary>
        public static string NotRegiteredInOpsMessage {
            get {
                return ResourceManager.GetString("NotRegiteredInOpsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Comments.
        /// </summary>
        public static string Comments {
            get {
                return ResourceManager.GetString("Comments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0} Comments.
        /// </summary>
        public static string XComments {
            get {
                return ResourceManager.GetString("XComments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Show.
        /// </summary>
        public static string Show {
            get {
                return ResourceManager.GetString("Show", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на All passengers were boarded..
        /// </summary>
        public static string AllPassengersBoarded {
            get {
                return ResourceManager.GetString("AllPassengersBoarded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Please select your navigator!.
        /// </summary>
        public static string SelectNavigator {
            get {
                return ResourceManager.GetString("SelectNavigator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на • This unit is compatible with TomTom GO.
        ///• Install TomTom GO on your device..
        /// </summary>
        public static string TomTomOnboardingLine1 {
            get {
                return ResourceManager.GetString("TomTomOnboardingLine1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на • You will need to sign up for a free TomTom account with an email and password.
        ///• Then log in.
        ///• Done!.
        /// </summary>
        public static string TomTomOnboardingLine2 {
            get {
                return ResourceManager.GetString("TomTomOnboardingLine2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на • With TomTom GO you can enjoy traffic and incident alerts, find your way, plan a route with waypoints and so much more!
        ///• You can now also save your favourite places and access them any time..
        /// </summary>
        public static string TomTomOnboardingLine3 {
            get {
                return ResourceManager.GetString("TomTomOnboardingLine3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Don&apos;t show this popup again.
        /// </summary>
        public static string DontShowItAgaint {
            get {
                return ResourceManager.GetString("DontShowItAgaint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Continue.
        /// </summary>
        public static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 1. Secure your device by setting up a fingerprint, face recognition or pin code.
        /// </summary>
        public static string LocationOnboardingLine1 {
            get {
                return ResourceManager.GetString("LocationOnboardingLine1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 2. Enable background mode. In Settings -&gt; Apps, find Selleria, click &apos;Battery&apos;, and select &apos;Allow background activity&apos;.
        /// </summary>
        public static string LocationOnboardingLine2 {
            get {
                return ResourceManager.GetString("LocationOnboardingLine2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 3. Go to your location settings and set the location access to &quot;Allow all the time.&quot;.
        /// </summary>
        public static string LocationOnboardingLine3 {
            get {
                return ResourceManager.GetString("LocationOnboardingLine3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Location access.
        /// </summary>
        public static string LocationAccessLabel {
            get {
                return ResourceManager.GetString("LocationAccessLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0}: .
        /// </summary>
        public static string Passenger {
            get {
                return ResourceManager.GetString("Passenger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Driver profile is deactivated. Please, contact your Operation Service Team or Client Support..
        /// </summary>
        public static string DriverDeactivated {
            get {
                return ResourceManager.GetString("DriverDeactivated", resourceCulture);
            }
        }
    }
}

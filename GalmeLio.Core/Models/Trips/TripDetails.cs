/*
 * Represents a trip's full detail record as read from JSON: counts, times, addresses, string-keyed
 * stops and bookings. ConvertToModel turns the record into a TripModel for display. It converts
 * millisecond Unix times to local DateTimeOffset values, folds the completion status into Future
 * or Past, and builds three service rows from the counts. Booking adds derived name and boarding
 * properties to each passenger group, Stop holds per-stop timing and coordinates, and
 * TripDetailsSearch wraps a list of these records with a total count.
 */
using System;
using System.Collections.Generic;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Settings.Base;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Trips
{
    using Localization = GalmeLio.Core.Resources.Localization;
    public class TripDetails : IStorageItem
    {
        /// <summary>
        /// Bound to the JSON key tripId, so Id holds the trip identifier and stays a string rather
        /// than a Guid.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("tripId")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("vehicleId")]
        public Guid VehicleId { get; set; }

        [Newtonsoft.Json.JsonProperty("opsZoneId")]
        public Guid OpsZoneId { get; set; }

        [Newtonsoft.Json.JsonProperty("bookedSeatsNumber")]
        public long BookedSeatsNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("stopsNumber")]
        public long StopsNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("estimatedDistance")]
        public long EstimatedDistance { get; set; }

        /// <summary>
        /// The JSON keys are expectedTripEndTime and expectedTripStartTime while the properties are
        /// named arrival and departure; ConvertToModel relies on this pairing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("expectedTripEndTime")]
        public long ExpectedArrivalTime { get; set; }

        [Newtonsoft.Json.JsonProperty("expectedTripStartTime")]
        public long ExpectedDepartureTime { get; set; }

        /// <summary>
        /// Holds 0 when the JSON omits the field; ConvertToModel then turns 0 into the Unix epoch
        /// in local time instead of leaving the model value unset.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("actualTripEndTime")]
        public long ActualTripEndTime { get; set; }

        [Newtonsoft.Json.JsonProperty("actualTripStartTime")]
        public long ActualTripStartTime { get; set; }

        [Newtonsoft.Json.JsonProperty("arrivalAddress")]
        public string ArrivalAddress { get; set; }

        [Newtonsoft.Json.JsonProperty("departureAddress")]
        public string DepartureAddress { get; set; }

        [Newtonsoft.Json.JsonProperty("tripStatus")]
        [Newtonsoft.Json.JsonConverter(typeof(JsonStringEnumConverter<TripCompletionStatus>))]
        public TripCompletionStatus TripStatus { get; set; }

        [Newtonsoft.Json.JsonProperty("tripStatusChangedTime")]
        public long TripStatusChangedTime { get; set; }

        [Newtonsoft.Json.JsonProperty("tripDateTime")]
        public long TripDateTime { get; set; }

        [Newtonsoft.Json.JsonProperty("tripType")]
        [Newtonsoft.Json.JsonConverter(typeof(JsonStringEnumConverterNoChanges<TripType>))]
        public TripType TripType { get; set; }

        [Newtonsoft.Json.JsonProperty("adultCount")]
        public int AdultCount { get; set; }

        [Newtonsoft.Json.JsonProperty("infantCount")]
        public int InfantCount { get; set; }

        [Newtonsoft.Json.JsonProperty("extraPlaceCount")]
        public int ExtraPlaceCount { get; set; }

        /// <summary>
        /// Stops are keyed by string, and each Stop carries its own StopNumber; nothing here orders
        /// them by that number.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("stops")]
        public Dictionary<string, Stop> Stops { get; set; }

        [Newtonsoft.Json.JsonProperty("bookings")]
        public List<Booking> Bookings { get; set; }


        /// <summary>
        /// Every time field goes through DateTimeOffset.FromUnixTimeMilliseconds and then
        /// ToLocalTime, so 60000 becomes one minute after the epoch in the device's zone, and
        /// values outside that method's range throw ArgumentOutOfRangeException. FullDestination
        /// joins the two addresses with " - ", so "A" and "B" give "A - B", and a null address
        /// counts as empty.
        /// </summary>
        public TripModel ConvertToModel()
        {
            // For Status, ReadyForTrip and InProcess map to Future, while Completed and every
            // other status map to Past.
            return new TripModel
            {
                AdultCount = this.AdultCount,
                DepartureAddress = this.DepartureAddress,
                ArrivalAddress = this.ArrivalAddress,
                FullDestination = this.DepartureAddress + " - " + this.ArrivalAddress,
                EstimatedDistance = this.EstimatedDistance,
                ExpectedArrivalTime = DateTimeOffset.FromUnixTimeMilliseconds(this.ExpectedArrivalTime).ToLocalTime(),
                ExpectedDepartureTime = DateTimeOffset.FromUnixTimeMilliseconds(this.ExpectedDepartureTime).ToLocalTime(),
                ActualArrivalTime = DateTimeOffset.FromUnixTimeMilliseconds(this.ActualTripEndTime).ToLocalTime(),
                ActualDepartureTime = DateTimeOffset.FromUnixTimeMilliseconds(this.ActualTripStartTime).ToLocalTime(),
                ExtraPlaceCount = this.ExtraPlaceCount,
                Id = this.Id,
                InfantCount = this.InfantCount,
                Status = (this.TripStatus == TripCompletionStatus.ReadyForTrip ||
                          this.TripStatus == TripCompletionStatus.InProcess)
                    ? Models.Trips.TripStatus.Future
                    : this.TripStatus == TripCompletionStatus.Completed
                        ? Models.Trips.TripStatus.Past
                        : Models.Trips.TripStatus.Past,
                StopsNumber = this.StopsNumber,
                Services = new List<TripServiceModel>
                {
                    new TripServiceModel
                    {
                        // Builds three rows in a fixed order: adults, infants, extra places. The
                        // infant title is singular only when InfantCount is exactly 1, so both 0
                        // and 2 read as plural.
                        Count = this.AdultCount, Title = Localization.PasengersLabel,
                        Icon = "TripDetails_Passengers.png"
                    },
                    new TripServiceModel
                    {
                        Count = this.InfantCount,
                        Title = this.InfantCount == 1 ? Localization.InfantLabel : Localization.InfantsLabel,
                        Icon = "AllTrips_Infants.png"
                    },
                    new TripServiceModel
                    {
                        Count = this.ExtraPlaceCount, Title = Localization.LuggageLabel,
                        Icon = "TripDetails_Luggage.png"
                    }
                }
            };
        }
    }

    /// <summary>
    /// A passenger booking read from JSON. Its counts are long, while TripDetails and TripModel use
    /// int, and its derived properties recompute from the name and status fields on every read.
    /// </summary>
    public class Booking : BaseModel
    {
        /// <summary>
        /// A backing field, so the setter can also raise a change for IsBoarded.
        /// </summary>
        private BookingStatus _bookingStatus;

        [Newtonsoft.Json.JsonProperty("bookingId")]
        public Guid BookingId { get; set; }

        [Newtonsoft.Json.JsonProperty("adultCount")]
        public long AdultCount { get; set; }

        [Newtonsoft.Json.JsonProperty("infantCount")]
        public long InfantCount { get; set; }

        [Newtonsoft.Json.JsonProperty("extraPlaceCount")]
        public long ExtraPlaceCount { get; set; }

        [Newtonsoft.Json.JsonProperty("bookingUserFirstName")]
        public string BookingUserFirstName { get; set; }

        [Newtonsoft.Json.JsonProperty("bookingUserLastName")]
        public string BookingUserLastName { get; set; }

        [Newtonsoft.Json.JsonProperty("bookingUserEmail")]
        public string BookingUserEmail { get; set; }

        [Newtonsoft.Json.JsonProperty("bookingUserPhone")]
        public string BookingUserPhone { get; set; }

        [Newtonsoft.Json.JsonProperty("boardingCode")]
        public string BoardingCode { get; set; }

        [Newtonsoft.Json.JsonProperty("flightNumber")]
        public string FlightNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("bookingComment")]
        public string BookingComment { get; set; }

        [Newtonsoft.Json.JsonProperty("bookingStatus")]
        [Newtonsoft.Json.JsonConverter(typeof(JsonStringEnumConverter<BookingStatus>))]
        public BookingStatus BookingStatus
        {
            get => _bookingStatus;
            set
            {
                _bookingStatus = value;
                // IsBoarded has no setter and is computed from BookingStatus, so this call names
                // it on every assignment, even when the value is unchanged.
                this.RaisePropertyChanged(nameof(this.IsBoarded));
            }
        }

        /// <summary>
        /// True when either name is null, empty or whitespace, so a booking with only a first name
        /// counts as anonymous and FullName falls back to the localized Passenger text.
        /// </summary>
        public bool IsAnonimous =>
            string.IsNullOrWhiteSpace(this.BookingUserFirstName) ||
            string.IsNullOrWhiteSpace(this.BookingUserLastName);

        public string FullName =>
            (this.IsAnonimous) ? Localization.Passenger : $"{this.BookingUserFirstName} {this.BookingUserLastName}";

        /// <summary>
        /// Requires both names to be non-blank, which guarantees that Trim leaves at least one
        /// character for [0]. For example, " anna " and "lee" give "AL", and a missing name gives
        /// an empty string rather than a single initial.
        /// </summary>
        public string Initials =>
            (!string.IsNullOrWhiteSpace(this.BookingUserFirstName) &&
             !string.IsNullOrWhiteSpace(this.BookingUserLastName))
                ? $"{this.BookingUserFirstName.Trim().ToUpper()[0]}{this.BookingUserLastName.Trim().ToUpper()[0]}"
                : string.Empty;

        public bool IsBoarded => this.BookingStatus == BookingStatus.Boarded;

        /// <summary>
        /// Uses IsNullOrEmpty, so a comment made only of whitespace counts as non-empty.
        /// </summary>
        public bool CommentIsEmpty => string.IsNullOrEmpty(this.BookingComment);
    }

    /// <summary>
    /// One trip stop, with times as raw longs and coordinates as strings exactly as they appear in
    /// the JSON, so callers must parse latitude and longitude themselves. BookingId is nullable, so
    /// a JSON null or a missing key leaves it without a value.
    /// </summary>
    public class Stop
    {
        [Newtonsoft.Json.JsonProperty("stopId")]
        public Guid StopId { get; set; }

        [Newtonsoft.Json.JsonProperty("bookingId")]
        public Guid? BookingId { get; set; }

        [Newtonsoft.Json.JsonProperty("stopNumber")]
        public long StopNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("assumedArrivalTime")]
        public long AssumedArrivalTime { get; set; }

        [Newtonsoft.Json.JsonProperty("actualArrivalTime")]
        public long ActualArrivalTime { get; set; }

        [Newtonsoft.Json.JsonProperty("actualDepartureTime")]
        public long ActualDepartureTime { get; set; }

        [Newtonsoft.Json.JsonProperty("maxBoardingTime")]
        public long MaxBoardingTime { get; set; }

        [Newtonsoft.Json.JsonProperty("stopLatitude")]
        public string StopLatitude { get; set; }

        [Newtonsoft.Json.JsonProperty("stopLongitude")]
        public string StopLongitude { get; set; }

        [Newtonsoft.Json.JsonProperty("stopAddressDetails")]
        public string StopAddressDetails { get; set; }

        [Newtonsoft.Json.JsonProperty("stopStatus")]
        [Newtonsoft.Json.JsonConverter(typeof(JsonStringEnumConverter<StopCompletionStatus>))]
        public StopCompletionStatus StopStatus { get; set; }

        [Newtonsoft.Json.JsonProperty("stopStatusChangedTime")]
        public long StopStatusChangedTime { get; set; }
    }

    /// <summary>
    /// Pairs a count with the matching detail records; nothing here checks that TotalCount equals
    /// Trips.Count.
    /// </summary>
    public class TripDetailsSearch
    {
        [Newtonsoft.Json.JsonProperty("totalCount")]
        public int TotalCount { get; set; }

        [Newtonsoft.Json.JsonProperty("trips")]
        public List<TripDetails> Trips { get; set; }
    }
}

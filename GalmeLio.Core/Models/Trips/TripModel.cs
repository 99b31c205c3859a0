/*
 * Holds a trip in the shape the UI binds to, with times already in local DateTimeOffset form.
 * TripModel adds the computed RemainingTime and IsPast on top of the stored Status.
 * TripNetworkModel.ToModel fills it from a list-item record and sets fewer fields than
 * TripDetails.ConvertToModel does. TripServiceModel is one row of a trip's services, with an icon,
 * a title and a count.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GalmeLio.Core.Settings.Base;

namespace GalmeLio.Core.Models.Trips
{
    public class TripModel : BaseModel, IStorageItem
    {
        public int AdultCount { get; set; }

        public long EstimatedDistance { get; set; }

        public DateTimeOffset ExpectedArrivalTime { get; set; }

        public DateTimeOffset ExpectedDepartureTime { get; set; }

        /// <summary>
        /// Computed on every read and neither cached nor announced. For a past trip it is the time
        /// since ActualArrivalTime, with DateTime.Now converted to a DateTimeOffset for the
        /// subtraction. Otherwise it is the time left until ExpectedDepartureTime, for example 10
        /// minutes when departure is 10 minutes away. Once departure has passed, it stays at 1
        /// millisecond rather than reaching zero or going negative.
        /// </summary>
        public TimeSpan RemainingTime =>
            this.Status == TripStatus.Past
                ? DateTime.Now - this.ActualArrivalTime
                : this.ExpectedDepartureTime > DateTimeOffset.Now
                    ? this.ExpectedDepartureTime - DateTimeOffset.Now
                    : TimeSpan.FromMilliseconds(1);

        public DateTimeOffset ActualArrivalTime { get; set; }

        public DateTimeOffset ActualDepartureTime { get; set; }

        public int ExtraPlaceCount { get; set; }

        public string DepartureAddress { get; set; }

        public string ArrivalAddress { get; set; }

        public string FullDestination { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// Neither ToModel nor ConvertToModel sets Index, IsNext or OpenTripDetailsCommand, so the
        /// code that lists the trips must fill them.
        /// </summary>
        public int Index { get; set; }

        public int InfantCount { get; set; }

        public bool IsNext { get; set; }

        public bool IsPast => this.Status == TripStatus.Past;

        public long StopsNumber { get; set; }

        public TripStatus Status { get; set; }

        public List<TripServiceModel> Services { get; set; }

        public ICommand OpenTripDetailsCommand { get; set; }
    }

    public class TripNetworkModel
    {
        /// <summary>
        /// A public field with no attribute; AdultCount, ExtraPlaceCount, InfantCount and
        /// TripDateTime also lack JsonProperty. Newtonsoft still binds them by member name and
        /// matches case-insensitively when reading.
        /// </summary>
        public Guid OpsZoneId;

        public int AdultCount { get; set; }

        [Newtonsoft.Json.JsonProperty("arrivalAddress")]
        public string ArrivalAddress { get; set; }

        [Newtonsoft.Json.JsonProperty("bookedSeatsNumber")]
        public long BookedSeatsNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("departureAddress")]
        public string DepartureAddress { get; set; }

        [Newtonsoft.Json.JsonProperty("estimatedDistance")]
        public long EstimatedDistance { get; set; }

        [Newtonsoft.Json.JsonProperty("expectedArrivalTime")]
        public long ExpectedArrivalTimeJson { get; set; }

        [Newtonsoft.Json.JsonProperty("expectedDepartureTime")]
        public long ExpectedDepartureTimeJson { get; set; }

        public int ExtraPlaceCount { get; set; }

        public int InfantCount { get; set; }

        [Newtonsoft.Json.JsonProperty("stopsNumber")]
        public long StopsNumber { get; set; }

        public long TripDateTime { get; set; }

        [Newtonsoft.Json.JsonProperty("tripId")]
        public Guid TripId { get; set; }

        [Newtonsoft.Json.JsonProperty("tripStatus")]
        [Newtonsoft.Json.JsonConverter(typeof(JsonStringEnumConverter<TripCompletionStatus>))]
        public TripCompletionStatus TripStatus { get; set; }

        [Newtonsoft.Json.JsonProperty("tripStatusChangedTime")]
        public long TripStatusChangedTime { get; set; }

        [Newtonsoft.Json.JsonProperty("tripType")]
        [Newtonsoft.Json.JsonConverter(typeof(JsonStringEnumConverterNoChanges<TripType>))]
        public TripType TripType { get; set; }

        [Newtonsoft.Json.JsonProperty("vehicleId")]
        public Guid VehicleId { get; set; }

        /// <summary>
        /// Status is Past only for Completed and Future for every other status, which differs from
        /// ConvertToModel. ActualArrivalTime comes from TripStatusChangedTime, and
        /// ActualDepartureTime keeps its default. The millisecond times convert the same way as in
        /// ConvertToModel, so 0 becomes the epoch in local time.
        /// </summary>
        internal TripModel ToModel()
        {
            var trip = new TripModel
            {
                AdultCount = AdultCount,
                DepartureAddress = DepartureAddress,
                ArrivalAddress = ArrivalAddress,
                FullDestination = DepartureAddress + " - " + ArrivalAddress,
                EstimatedDistance = EstimatedDistance,
                ExpectedArrivalTime = DateTimeOffset.FromUnixTimeMilliseconds(ExpectedArrivalTimeJson).ToLocalTime(),
                ExpectedDepartureTime = DateTimeOffset.FromUnixTimeMilliseconds(ExpectedDepartureTimeJson)
                    .ToLocalTime(),
                ActualArrivalTime = DateTimeOffset.FromUnixTimeMilliseconds(TripStatusChangedTime).ToLocalTime(),
                ExtraPlaceCount = ExtraPlaceCount,
                Id = TripId.ToString(),
                InfantCount = InfantCount,
                Status = (TripStatus == TripCompletionStatus.Completed)
                    ? Models.Trips.TripStatus.Past
                    : Models.Trips.TripStatus.Future,
                StopsNumber = StopsNumber,
                Services = new List<TripServiceModel>
                {
                    new TripServiceModel
                    {
                        // Builds the same three rows as ConvertToModel, but the infant title is
                        // always the plural label and the infant icon file differs.
                        Count = AdultCount, Title = Resources.Localization.PasengersLabel,
                        Icon = "TripDetails_Passengers.png"
                    },
                    new TripServiceModel
                    {
                        Count = InfantCount, Title = Resources.Localization.InfantsLabel,
                        Icon = "TripDetails_Infants.png"
                    },
                    new TripServiceModel
                    {
                        Count = ExtraPlaceCount, Title = Resources.Localization.LuggageLabel,
                        Icon = "TripDetails_Luggage.png"
                    }
                }
            };
            return trip;
        }
    }

    /// <summary>
    /// Count is a double, so the int counts widen into it without loss.
    /// </summary>
    public class TripServiceModel
    {
        public string Icon { get; set; }

        public double Count { get; set; }

        public string Title { get; set; }
    }
}

/*
 * Checks the JSON shape of trip models through Newtonsoft. Enums are written and read in the
 * backend's upper-case, underscore-separated spelling, and ConvertToModel turns TripDetails into a
 * TripModel with an upcoming-or-past status and a combined destination.
 */
using GalmeLio.Core.Models.Trips;
using Newtonsoft.Json;
using Xunit;

namespace GalmeLio.Tests.Core
{
    public class TripModelTests
    {
        [Fact]
        public void Enum_values_travel_in_the_backends_java_upper_spelling()
        {
            var json = JsonConvert.SerializeObject(new TripDetails { Id = "t", TripStatus = TripCompletionStatus.ReadyForTrip, TripType = TripType.G2D });
            Assert.Contains("\"tripStatus\":\"READY_FOR_TRIP\"", json);
            Assert.Contains("\"tripType\":\"G2D\"", json);

            // Reading uses the same spelling: IN_PROCESS and NO_SHOW map back to their enum
            // members, including inside a nested booking.
            var read = JsonConvert.DeserializeObject<TripDetails>("{\"tripId\":\"t\",\"tripStatus\":\"IN_PROCESS\",\"bookings\":[{\"bookingStatus\":\"NO_SHOW\"}]}");
            Assert.Equal(TripCompletionStatus.InProcess, read.TripStatus);
            Assert.Equal(BookingStatus.NoShow, read.Bookings[0].BookingStatus);
        }

        /// <summary>
        /// Statuses with the trip still ahead, ReadyForTrip and InProcess, give Future; Completed
        /// and Cancelled give Past.
        /// </summary>
        [Theory]
        [InlineData(TripCompletionStatus.ReadyForTrip, TripStatus.Future)]
        [InlineData(TripCompletionStatus.InProcess, TripStatus.Future)]
        [InlineData(TripCompletionStatus.Completed, TripStatus.Past)]
        [InlineData(TripCompletionStatus.Cancelled, TripStatus.Past)]
        public void Details_convert_to_a_trip_model_upcoming_or_past(TripCompletionStatus status, TripStatus expected)
        {
            var model = new TripDetails { Id = "t", TripStatus = status, DepartureAddress = "Gate 1", ArrivalAddress = "Hotel" }.ConvertToModel();

            Assert.Equal(expected, model.Status);
            // FullDestination joins departure and arrival with " - ", as "Gate 1" and "Hotel" give
            // "Gate 1 - Hotel".
            Assert.Equal("Gate 1 - Hotel", model.FullDestination);
        }
    }
}

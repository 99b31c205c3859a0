/*
 * Exercises the core's network services as the running app registered them in the IoC container,
 * each against a freshly reset backend and device. It covers sign-in and check-in, where refusals
 * map to localized messages and successful calls store the token, the ops zone and the vehicle. It
 * covers the trip fetch, which stores cleaned and renumbered stops. It also covers the sync queue:
 * units drain through their handlers, wait while connectivity is off, and stop instead of retrying
 * when the server does not answer. StartApp must run before any Resolve call, because it builds
 * the container that the services come from.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalmeLio.Core.Models;
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Beacon;
using GalmeLio.Core.Models.ShiftEnd;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network.Trips.Abstraction;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services;
using GalmeLio.Core.Services.Base;
using GalmeLio.Core.Services.Base.Abstraction;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using GalmeLio.Core.Settings.Base.Abstraction;
using MvvmCross;
using Xamarin.Essentials;
using Xunit;

namespace GalmeLio.Tests.Core
{
    /// <summary>The core's network jobs through its services as the running app registered them.</summary>
    public class NetworkTests
    {
        /// <summary>
        /// Ids present in the backend's fresh data, as the check-in and trip assertions below
        /// require.
        /// </summary>
        const string Period = "9e000000-0000-4000-8000-000000000001";
        const string D2GTrip = "7f100000-0000-4000-8000-000000000001";
        const string FirstPickup = "5f000000-0000-4000-8000-000000000011";

        /// <summary>
        /// Resolves from the container that the last StartApp built; services from an earlier run
        /// are not reused.
        /// </summary>
        static T Resolve<T>() where T : class => Mvx.IoCProvider.Resolve<T>();

        /// <summary>
        /// The device and the backend are reset before the app starts, so no token, queue or stored
        /// trips carry over from another test.
        /// </summary>
        static IAuthService StartApp()
        {
            TestApp.FreshDevice();
            TestApp.FreshBackend();
            TestApp.RunHere();
            return Resolve<IAuthService>();
        }

        /// <summary>
        /// The defaults give a sign-in that succeeds; each refusal test overrides one field.
        /// </summary>
        static AuthRequest Driver(string password = "galme2024", string plate = "AB-123-CD") =>
            new AuthRequest { Username = "jdupont", Password = password, VehicleRegistrationPlate = plate, AppVersion = "1.0.0" };

        [Fact]
        public async Task Sign_in_keeps_the_token_and_ops_zone_and_maps_refusals_to_their_messages()
        {
            var auth = StartApp();

            // Each refusal is turned into the matching Localization string, except the outdated
            // version, which is checked by its error code; none of them leaves the app authorized.
            Assert.Equal(Localization.InvalidCredentials, (await auth.SignInAsync(Driver(password: "nope"))).ErrorData.ErrorMessage);
            Assert.Equal(Localization.VehicleNotFound, (await auth.SignInAsync(Driver(plate: "ZZ-000-ZZ"))).ErrorData.ErrorMessage);
            var outdated = Driver();
            outdated.AppVersion = "0.9.0";
            Assert.Equal("LOGIN_FAILED_SOFTWARE_VERSION_IS_OUTDATED", (await auth.SignInAsync(outdated)).ErrorData.ErrorCode);
            Assert.False(auth.IsAuthorized());

            Assert.True((await auth.SignInAsync(Driver())).IsSuccessful);
            Assert.True(auth.IsAuthorized());
            // A successful sign-in also stores the ops zone's phone number in the user settings.
            Assert.Equal("+33170363950", Resolve<IUserSettings>().OperationPhoneNumber);
        }

        [Fact]
        public async Task Check_in_stores_the_vehicle_and_a_refused_plate_gets_its_message()
        {
            var auth = StartApp();
            await auth.SignInAsync(Driver());

            // Plates that are on hold or held by another driver are refused with their own
            // messages, and only the driver's own plate checks in.
            Assert.Equal(Localization.VehicleIsOnHold, (await auth.ShuttleCheckInAsync("EF-456-GH")).ErrorData.ErrorMessage);
            Assert.Equal(Localization.VehicleInOtherDriver, (await auth.ShuttleCheckInAsync("NP-012-QR")).ErrorData.ErrorMessage);
            Assert.True((await auth.ShuttleCheckInAsync("AB-123-CD")).IsSuccessful);

            var checkIn = await auth.GetCheckInAsync();
            Assert.Equal("Mercedes Sprinter", checkIn.Model);
            Assert.Equal(8, checkIn.VehicleCapacity);
            // The stored check-in lists the vehicle periods, and the seeded period is flagged as
            // the current one.
            Assert.Contains(checkIn.VehiclePeriods, p => p.Id == Period && p.Current);
        }

        [Fact]
        public async Task The_periods_trips_are_stored_without_cancelled_stops_and_renumbered()
        {
            var auth = StartApp();
            await auth.LoginAsync("jdupont", "galme2024", "AB-123-CD");
            // A period must be selected before FetchUpdatedTripsAsync, which fetches the trips of
            // that period.
            await auth.SelectPeriodAsync((await auth.GetCheckInAsync()).VehiclePeriods.First(p => p.Id == Period));

            Assert.True((await Resolve<ITripService>().FetchUpdatedTripsAsync()).IsSuccessful);

            Assert.Equal(2, (await Resolve<IStorage<TripModel>>().GetAllAsync()).Count);
            var g2d = (await Resolve<IStorage<TripDetails>>().GetAllAsync()).Single(t => t.TripType == TripType.G2D);
            Assert.DoesNotContain(g2d.Stops.Values, s => s.StopStatus == StopCompletionStatus.Cancelled);
            // Cancelled stops are dropped and the remaining stops are renumbered from 0; for
            // example, four stops with one cancelled must come out numbered 0, 1 and 2.
            Assert.Equal(Enumerable.Range(0, g2d.Stops.Count), g2d.Stops.Values.Select(s => (int)s.StopNumber).OrderBy(n => n));

            // A filter of tripDateTime at or after one hour from now must leave only the G2D trip,
            // which shows that the filter is applied server-side.
            var later = new SearchRequest { NumericFilters = { new NumericFilter { FieldName = "tripDateTime", OperationType = "GTE", Value = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds() } } };
            Assert.Equal(TripType.G2D, (await Resolve<ITripsNetworkService>().SearchAsync(later)).Data.Trips.Single().TripType); // the criteria reach the server
        }

        [Fact]
        public async Task Status_units_drain_through_the_handlers_and_wait_in_the_queue_while_the_network_is_off()
        {
            var auth = StartApp();
            await auth.LoginAsync("jdupont", "galme2024", "AB-123-CD");
            var sync = Resolve<ISyncService>();
            var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

            await sync.AddToQueueAsync(Unit(new ShiftStartRequest { VehiclePeriodId = Period, BaseId = "base-roissy" }));
            await sync.AddToQueueAsync(Unit(new TripStatusRequest { TripId = D2GTrip, Status = new TripStatusUpdate { Status = TripCompletionStatus.InProcess, TripStatusUpdateTime = now } }));
            // SynchronizationTask completes with the status at which the queue stopped; Empty
            // means both units were sent and removed.
            Assert.Equal(SyncService.Status.Empty, await sync.SynchronizationTask);
            Assert.Equal("IN_PROCESS", Trip(D2GTrip).GetProperty("tripStatus").GetString());

            Connectivity.SetNetworkAccess(NetworkAccess.None);
            await sync.AddToQueueAsync(Unit(new CurrentLocationRequest(new GeoPoint(48.85, 2.35))));
            // With network access off, the queue stops as ConnectivityBlocked and the location
            // unit stays stored.
            Assert.Equal(SyncService.Status.ConnectivityBlocked, await sync.SynchronizationTask);
            Assert.Single(await Resolve<IStorage<SyncUnit>>().GetAllAsync());

            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            // Turning the network back on resumes the queue without another AddToQueueAsync call.
            Assert.Equal(SyncService.Status.Empty, await sync.SynchronizationTask);
            Assert.Empty(await Resolve<IStorage<SyncUnit>>().GetAllAsync());
            Assert.Single(TestApp.BackendState().GetProperty("locations").EnumerateArray());

            TestApp.StopBackend(); // online, but the server does not answer: the queue stops instead of retrying at once forever
            try
            {
                await sync.AddToQueueAsync(Unit(new CurrentLocationRequest(new GeoPoint(48.9, 2.4))));
                // WaitAsync bounds the wait to 30 seconds, so a queue that kept retrying would
                // fail the test instead of hanging it; the finally block restarts the backend for
                // later tests.
                Assert.Equal(SyncService.Status.ConnectivityBlocked, await sync.SynchronizationTask.WaitAsync(TimeSpan.FromSeconds(30)));
            }
            finally { TestApp.FreshBackend(); }
        }

        /// <summary>
        /// Type records the concrete request class so that the queue can pick the unit's handler.
        /// </summary>
        static SyncUnit Unit(IUnitData data) => new SyncUnit { Data = data, Type = data.GetType() };

        /// <summary>
        /// Reads one trip from the backend's debug state by its tripId; First throws if the id is
        /// absent.
        /// </summary>
        static System.Text.Json.JsonElement Trip(string id) =>
            TestApp.BackendState().GetProperty("trips").EnumerateArray().First(t => t.GetProperty("tripId").GetString() == id);
    }
}

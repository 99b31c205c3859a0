/*
 * Drives the whole app through the Android host against the test backend with scripted commands,
 * then asserts on the printed screens and on the backend's debug state. It covers shift start and
 * end, issue reports and calls, About and log out, the beacon, the sync queue, the error handler,
 * background fetch and permission dialogs. LoggedIn or NotCheckedIn leave the device and backend
 * in a known state, and each later TestApp.Run or Play restarts the app on that device. Play feeds
 * the host a Script that mixes text commands with actions run between them. After each action the
 * device runs until idle, so its effects are settled before the next command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Android.StandIn;
using AndroidHost;
using GalmeLio.Core.Models;
using GalmeLio.Core.Models.Beacon;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Services;
using GalmeLio.Core.Services.Base;
using GalmeLio.Core.Services.Base.Abstraction;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Settings;
using GalmeLio.Core.Settings.Base.Abstraction;
using MvvmCross;
using Xunit;
using Status = GalmeLio.Core.Services.Base.SyncService.Status;

namespace GalmeLio.Tests.Jobs
{
    /// <summary>Jobs 10-12 through the Android host against the backend: shift start and end, report issue, About and
    /// log out, background work (beacon, sync queue, error handler, background fetch, permissions).</summary>
    public class ShiftAndBackgroundTests
    {
        /// <summary>
        /// The first trip's id in the backend's seed data; the cancel and status steps target it.
        /// </summary>
        const string Trip1 = "7f100000-0000-4000-8000-000000000001";
        /// <summary>
        /// Commands that start a shift, end it and give a GPS fix, stopping at the shift end page
        /// before the shift is closed; the pick steps choose the bases that the backend later
        /// reports as the start and end bases.
        /// </summary>
        static readonly string[] ToShiftEnd = { "tap Start Shift", "pick 0 1", "answer Yes", "tap End Shift", "pick 0 2", "answer Yes", "gps 48.83 2.38" };
        /// <summary>
        /// Commands that start a shift and open the first trip with Start Now.
        /// </summary>
        static readonly string[] ToFirstTrip = { "tap Start Shift", "pick 0 0", "answer Yes", "pick 0 0", "tap Start Now" };

        // ---- job 10: shift start and end

        [Fact]
        public void ShiftStartsAndEndsAtTheChosenBasesThenArrivalLogsOut()
        {
            LoggedIn();

            // Ending the shift and confirming must close the period on the backend, free the
            // vehicle and log the driver out.
            var screens = TestApp.Run(ToShiftEnd.Concat(new[] { "tap End the shift", "answer OK" }).ToArray());

            Assert.Contains("list: 3 items\n  [0] Roissy North depot | 12 Rue de la Belle Etoile, 95700 Roissy-en-France", screens);
            Assert.Contains("label: Paris Bercy garage", screens);
            // The markers show both the fix from the script and the chosen end base's coordinates.
            Assert.Contains("markers: vehicle_pin at 48.83,2.38; final_destination at 48.8341,2.3839", screens);
            Assert.Contains("[DriverLoginPage]", TestApp.LastScreen(screens));
            var state = TestApp.BackendState();
            var period = state.GetProperty("periods")[0];
            Assert.Equal("SHIFT_ENDED", period.GetProperty("period").GetProperty("state").GetString());
            Assert.Equal("base-orly", period.GetProperty("period").GetProperty("startBaseId").GetString());
            Assert.Equal("base-bercy", period.GetProperty("period").GetProperty("endBaseId").GetString());
            Assert.Equal(48.83, period.GetProperty("arrivalPoint").GetProperty("latitude").GetDouble());
            Assert.Equal(JsonValueKind.Null, state.GetProperty("vehicles")[0].GetProperty("driver").ValueKind);
        }

        [Fact]
        public void RestartedInReturnToBaseTheAppReopensShiftEndAndAbortingReturnsToTheTrips()
        {
            LoggedIn();
            // This run stops on the shift end page; the next run restarts the app with the period
            // still returning to base.
            TestApp.Run(ToShiftEnd);

            var screens = TestApp.Run("tap Return to trips", "answer OK");

            // Right after the restart, before any command, the app is back on the shift end page.
            Assert.Contains("[ShiftEndPage]", FirstScreen(screens));
            Assert.Contains("[AllTripsPage]", TestApp.LastScreen(screens));
        }

        [Fact]
        public void WithoutBasesShiftStartShowsTheAlertAndItsCall()
        {
            // The seed is a temporary copy with an empty bases list, so shift start finds no base.
            LoggedIn(SeedWithoutBases());

            var screens = TestApp.Run("tap Start Shift", "answer OK");

            Assert.Contains("There is no Bases in the Operation's Zone!", screens);
            Assert.Contains("[AllTripsPage]", TestApp.LastScreen(screens));
            // Answering the alert opens the dialer with the number shown in the alert.
            Assert.Contains("dialer opened: +15550100199", TestApp.LastScreen(screens));
        }

        // ---- job 11: report issue and calls, About, log out

        [Fact]
        public void ReportIssueAboutAndLogOutThatOfflineOffersToTryAgain()
        {
            LoggedIn();

            // The report is sent, About is opened, and log out is tried offline; after the network
            // returns, Try again completes the logout.
            var screens = Play("tap Report an Issue", "type The front door is stuck", "tap Report an Issue", "answer Yes", "answer OK",
                "tap About", "back", "net off", "tap Log Out", "net on", "answer Try again",
                (Action)(() => Sync.ErrorHandler.HandleErrorAsync()), "type LoginEntry jdupont"); // the report's check a minute later: logged out, it stops

            Assert.Contains("dialog: The operator has been notified. [OK]", screens);
            // The About page shows the version and the operator's number from the ops zone.
            Assert.Contains("label: 1.0.0\nlabel: Call the operator\nbutton: +33170363950", screens);
            Assert.Contains("Check your internet connection. It looks like the server is temporary busy. [TRY AGAIN][CANCEL]", screens);
            Assert.Contains("[DriverLoginPage]", TestApp.LastScreen(screens));
            Assert.DoesNotContain("popup", TestApp.LastScreen(screens));
            var state = TestApp.BackendState();
            Assert.Equal("The front door is stuck", state.GetProperty("emergencies")[0].GetProperty("body").GetProperty("notice").GetString());
            Assert.Equal(JsonValueKind.Null, state.GetProperty("vehicles")[0].GetProperty("driver").ValueKind);
            Assert.Null(Mvx.IoCProvider.Resolve<IUserSettings>().OperationPhoneNumber); // the app forgot the driver's settings, not only their stored copies
        }

        [Fact]
        public void BeforeCheckInTheReportOffersOnlyTheCall()
        {
            NotCheckedIn();

            // With the plate refused, the report page offers only the call, and tapping it opens
            // the dialer.
            var last = TestApp.LastScreen(TestApp.Run("tap Scan Shuttle Code", "tap Report an Issue", "tap Call the operator"));

            Assert.Contains("[ReportIssuePage]\nbutton: Call the operator\n", last);
            Assert.DoesNotContain("button: Report an Issue", last);
            Assert.Contains("dialer opened: +33170363950", last);
        }

        // ---- job 12: background work

        [Fact]
        public void BeaconSendsThePositionOutOfTripAndRoutePointsOnTrip()
        {
            LoggedIn();
            // Reads a private timer of the running BeaconService by reflection, so its interval
            // and enabled state can be checked.
            System.Timers.Timer timer(string name) => (System.Timers.Timer)typeof(BeaconService).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Mvx.IoCProvider.Resolve<IBeaconService>());
            var onTripTimerRuns = false;

            // Beacon invokes the timer handlers directly, so the test does not wait a minute; the
            // out-of-trip tick sends 48.85, and the on-trip tick sends the two fixes taken during
            // the trip as route points.
            Play(new object[] { "gps 48.85 2.35", Beacon("OutOfTripTimer_Elapsed") }.Concat(ToFirstTrip)
                .Concat(new object[] { "gps 48.851 2.351", "gps 48.852 2.352", Beacon("OnTripTimer_Elapsed"), (Action)(() =>
                {
                    Mvx.IoCProvider.Resolve<IUserSettings>().TripRoutePositionFrequency = 1; // the ops zone's frequency set again while on trip
                    onTripTimerRuns = timer("onTripTimer").Enabled;
                }) }).ToArray());

            var state = TestApp.BackendState();
            Assert.Equal(new[] { 48.85, 48.852 }, Latitudes(state).Distinct()); // the app's own one-minute tick may send a position again on a slow run
            var route = state.GetProperty("routePoints")[0];
            Assert.Equal(Trip1, route.GetProperty("tripId").GetString());
            // The route points keep the order of the fixes.
            Assert.Equal(new[] { 48.851, 48.852 }, route.GetProperty("body").GetProperty("routePoints").EnumerateArray().Select(p => p.GetProperty("pointLatitude").GetDouble()));
            // Both timers use the ops zone's frequency, which the test expects as 60000 ms.
            Assert.All(new[] { "onTripTimer", "outOfTripTimer" }, name => Assert.Equal(60000, timer(name).Interval)); // the ops zone's frequencies: 1 minute
            Assert.True(onTripTimerRuns);
        }

        [Fact]
        public void OfflineTheLatestPositionWaitsInTheQueueOverARestart()
        {
            LoggedIn();
            // Offline, each tick queues a position, but only the latest, 48.2, must reach the
            // backend; the earlier 48.1 is replaced rather than sent.
            Play("net off", "gps 48.1 2.1", Beacon("OutOfTripTimer_Elapsed"), "gps 48.2 2.2", Beacon("OutOfTripTimer_Elapsed"));

            // The queue survives the restart in this run and drains once the network is on.
            TestApp.Run("net on");

            Assert.Equal(new[] { 48.2 }, Latitudes(TestApp.BackendState()));
        }

        [Fact]
        public void ATripCancelledByTheOperatorRefusesTheArrivalAndTheAppReturnsToTheTrips()
        {
            LoggedIn();

            // The operator cancels the trip behind the app's back, and the arrival report is then
            // refused with the cancellation dialog.
            var screens = Play(ToFirstTrip.Append<object>(Operator("/debug/trips/" + Trip1 + "/cancel")).Concat(new[] { "tap Report Bus Arrival", "answer OK" }).ToArray());

            Assert.Contains("dialog: Your trip was cancelled by the operator. If you have any questions, please contact the Client Support. Is there", screens);
            // Back on the trips list, the cancelled trip shows as Completed.
            Assert.Contains("[AllTripsPage]\nlist: 2 items\n  [0] Completed | Paris Centre - CDG Airport Terminal 2E", TestApp.LastScreen(screens));
        }

        [Fact]
        public void ATripWhoseStatusTheServerRefusesIsNotTakenForCancelled()
        {
            LoggedIn();
            IStorage<TransitInfo> storage() => Mvx.IoCProvider.Resolve<IStorage<TransitInfo>>();
            var (handled, kept) = (true, 0);

            Play((Action)(() => storage().Update(new TransitInfo(Guid.Empty.ToString()))), // a trip the server does not know (404)
                (Action)(async () => { handled = await Sync.ErrorHandler.HandleErrorAsync(); kept = (await storage().GetAllAsync()).Count; }));

            // The error handler must not treat the 404 as a cancellation: it reports the error as
            // not handled and keeps the stored transit info.
            Assert.False(handled);
            Assert.Equal(1, kept);
        }

        [Fact]
        public void AVehicleUnassignedByTheOperatorRefusesTheArrivalAndTheAppLogsOut()
        {
            LoggedIn();

            // After the vehicle is checked out elsewhere, the arrival report shows the cancel
            // popup, and its LOG OUT button returns to login.
            var screens = Play(ToFirstTrip.Append<object>((Action)Unassign).Concat(new[] { "tap Report Bus Arrival", "tap LOG OUT" }).ToArray());

            Assert.Contains("[FullScreenPopup Problem_cancel]", screens);
            Assert.Contains("[DriverLoginPage]", TestApp.LastScreen(screens));
        }

        [Fact]
        public void BackgroundWorkFetchesTheUpdatedTrips()
        {
            LoggedIn();

            // The cancellation happens before the background work runs, so the list changes from
            // Next to Completed only through the fetch that the work performs.
            var screens = Play(Operator("/debug/trips/" + Trip1 + "/cancel"), "work");

            Assert.Contains("[0] Next | Paris Centre", FirstScreen(screens));
            Assert.Contains("! work BackgroundFetchWorker: Success", screens);
            Assert.Contains("[0] Completed | Paris Centre", TestApp.LastScreen(screens));
        }

        [Fact]
        public void DeniedLocationShowsTheHintFirstThenTheGpsDialogWhoseButtonOpensTheSettings()
        {
            LoggedIn();
            // Denying location in its own run means the restarted app opens on the location hint
            // page.
            TestApp.Run("deny location");

            // The first tap leaves the hint, and the second taps the GPS dialog's button, which
            // opens the app's settings.
            var screens = TestApp.Run("tap Enable GPS", "tap Enable GPS");

            Assert.Contains("[LocationOnboardingHintPage]", FirstScreen(screens));
            Assert.Contains("[FullScreenPopup Problem_gps]", screens);
            Assert.Contains("outside app started: android.settings.APPLICATION_DETAILS_SETTINGS", TestApp.LastScreen(screens));
        }

        [Fact]
        public void DeniedCameraShowsItsDialogWhoseButtonOpensTheSettings()
        {
            NotCheckedIn();

            // With the camera denied, scanning shows the camera popup, and its button opens the
            // app's settings.
            var screens = TestApp.Run("deny camera", "tap Scan Shuttle Code", "tap Enable camera");

            Assert.Contains("[FullScreenPopup Problem_camera]", screens);
            Assert.Contains("outside app started: android.settings.APPLICATION_DETAILS_SETTINGS", TestApp.LastScreen(screens));
        }

        // ---- the sync queue's branches, on the app's own SyncService while it runs

        [Fact]
        public void SyncQueueSendsAnUrgentUnitFirst()
        {
            LoggedIn();

            // Both units wait while offline; the urgent one, queued second, reaches the backend
            // first, as the order 48.2 then 48.1 shows.
            Play("net off", Queue(new SyncUnit { Data = Location(48.1), Type = typeof(CurrentLocationRequest) }),
                Queue(new SyncUnit { Data = Location(48.2), Type = typeof(CurrentLocationRequest), IsUrgent = true }), "net on");

            Assert.Equal(new[] { 48.2, 48.1 }, Latitudes(TestApp.BackendState()));
        }

        [Fact]
        public void SyncQueueCallsTheExpirationHandlerOfAUnitThatWaitsTooLong()
        {
            LoggedIn();
            var arrival = new StopStatusRequest { TripId = Trip1, StopId = Guid.Empty.ToString(), Status = new StopStatus { Status = StopCompletionStatus.Arrived } };

            // The unit expires after 50 ms while it waits offline; the fix wakes the queue, which
            // calls the unit's expiration handler and shows the arrival error dialog.
            var screens = Play("net off", Queue(new SyncUnit { Data = arrival, Type = typeof(StopStatusRequest), IsRequired = false, ExpirationTime = TimeSpan.FromMilliseconds(50) }),
                "gps 48.0 2.0", "answer OK", "net on"); // a fix, a second and a half later: the arrival has not gone out

            Assert.Contains("dialog: Unable to report an arrival. It looks like the server is temporary busy. [OK]", screens);
        }

        [Fact]
        public void SyncQueueBlocksAfterThreeFailuresThatTheErrorHandlerLeaves()
        {
            LoggedIn();
            var statuses = new List<Status>();
            var refused = new BoardingRequest { TripId = Trip1, BookingId = Guid.Empty.ToString() };

            // The boarding for an unknown booking is refused; after log out, a forced start lets
            // the error handler drop the unit.
            Play((Action)(() => Sync.ExecutionStatus.Subscribe(statuses.Add)), Queue(new SyncUnit { Data = refused, Type = typeof(BoardingRequest) }),
                "tap Log Out", (Action)(() => Sync.ForceStartSyncing())); // logged out, the error handler lets the unit go

            // Three Running attempts end in Blocked, then the forced run empties the queue; Empty
            // comes first, as the subscription's current value.
            Assert.Equal(new[] { Status.Empty, Status.Running, Status.Running, Status.Running, Status.Blocked, Status.Running, Status.Empty }, statuses);
        }

        // ---- helpers

        /// <summary>A fresh device and backend, the driver logged in, the current period chosen (the next run restarts the app).</summary>
        static void LoggedIn(string seed = null)
        {
            // The seed is optional; null uses the backend's default data.
            TestApp.FreshDevice();
            TestApp.FreshBackend(seed);
            // Login ends with the first period picked, so the next run starts checked in.
            TestApp.Run(TestApp.Login.Append("pick 0 0").ToArray());
        }

        /// <summary>Logged in, the typed plate (on hold) refused: the restarted app opens ManualCheckin.</summary>
        static void NotCheckedIn()
        {
            TestApp.FreshDevice();
            TestApp.FreshBackend();
            // The first two login commands are kept, and the plate step is replaced with one that
            // is on hold.
            TestApp.Run(TestApp.Login.Take(2).Concat(new[] { "type PlateEntry EF-456-GH", "tap LoginButton", "answer OK" }).ToArray());
        }

        /// <summary>
        /// Returns the text between the first and second "\n&gt; " markers of the output; output
        /// without such a marker throws.
        /// </summary>
        static string FirstScreen(string screens) => screens.Split("\n> ")[1];

        static string SeedWithoutBases()
        {
            // The default seed is copied to a uniquely named temporary file, so concurrent or
            // repeated runs do not share it.
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            seed["bases"] = new JsonArray();
            var path = Path.Combine(Path.GetTempPath(), "galmelio-no-bases-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, seed.ToJsonString());
            return path;
        }

        /// <summary>
        /// The latitudes of every position the backend received, in arrival order.
        /// </summary>
        static double[] Latitudes(JsonElement state) => state.GetProperty("locations").EnumerateArray()
            .Select(l => l.GetProperty("body").GetProperty("currentLocationLatitude").GetDouble()).ToArray();

        /// <summary>
        /// Resolved on each use, so it always comes from the container of the app currently
        /// running.
        /// </summary>
        static ISyncService Sync => Mvx.IoCProvider.Resolve<ISyncService>();

        static CurrentLocationRequest Location(double latitude) => new CurrentLocationRequest(new GeoPoint(latitude, 2.0));

        /// <summary>
        /// The queueing task is not awaited; the device running until idle after the action lets it
        /// finish.
        /// </summary>
        static Action Queue(SyncUnit unit) => () => Sync.AddToQueueAsync(unit);

        /// <summary>A beacon timer's elapsed handler, as the running app's timer calls it (its minutes not waited for).</summary>
        static Action Beacon(string handler) => () => typeof(BeaconService).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Mvx.IoCProvider.Resolve<IBeaconService>(), new object[] { null, null });

        static Action Operator(string path) => () =>
        {
            using var http = new HttpClient();
            // The debug call must succeed, or the action throws and the run fails.
            http.PostAsync(TestApp.Api + path, null).GetAwaiter().GetResult().EnsureSuccessStatusCode();
        };

        /// <summary>The vehicle checked out behind the app's back (the driver's account, elsewhere).</summary>
        static void Unassign()
        {
            using var http = new HttpClient();
            // Signs in as the driver on a separate client and uses that token to check the vehicle
            // out, so the app's own session is not used.
            var login = http.PostAsJsonAsync(TestApp.Api + "/d2g-driver/public/v1/support/driver/login", new { username = "jdupont", password = "galme2024" }).GetAwaiter().GetResult();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login.Content.ReadFromJsonAsync<JsonElement>().GetAwaiter().GetResult().GetProperty("accessToken").GetString());
            http.PostAsync(TestApp.Api + "/d2g-driver/api/v1/vehicle/checkout", null).GetAwaiter().GetResult().EnsureSuccessStatusCode();
        }

        /// <summary>As TestApp.Run, with actions played on the device between the commands, each until the app is idle again.</summary>
        static string Play(params object[] steps)
        {
            var screens = new StringWriter();
            // The host reads commands from the script and writes every screen to the writer.
            DeviceHost.Run(new Script(steps), screens, TestApp.Api);
            return screens.ToString();
        }

        /// <summary>
        /// A TextReader that gives the host one command per ReadLine and runs any actions queued
        /// before that command.
        /// </summary>
        sealed class Script : TextReader
        {
            readonly Queue<object> steps;
            public Script(object[] steps) => this.steps = new Queue<object>(steps);

            public override string ReadLine()
            {
                while (steps.TryDequeue(out var step))
                {
                    if (step is string command)
                        return command;
                    ((Action)step)();
                    // Each action is followed by running the device until idle for at least 300
                    // ms, so timers, tasks and UI updates it starts are settled.
                    AndroidDevice.RunUntilIdle(minMs: 300);
                }
                // Null ends the host's run once the steps are used up.
                return null;
            }
        }
    }
}

/*
 * Plays the trip screens end to end, building each test on shared command prefixes: logged in with
 * a period picked, shift started, trip started, gate reached. Seed(gate, wait) moves the second
 * trip's stops so its gate falls gate minutes from now and sets the zone's stop waiting time.
 * After picks the screen that follows the n-th exact use of a command, which tells repeated taps
 * apart. Trip reads one trip from the backend's stored state by index so the tests can check
 * statuses.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Akavache;
using Xamarin.Essentials;
using Xunit;

namespace GalmeLio.Tests.Jobs
{
    /// <summary>Jobs 5-9 through the host: all trips, trip details, in transit, stop and boarding, completing a trip.</summary>
    public class TripTests
    {
        /// <summary>Logged in, the current period picked: AllTrips.</summary>
        static readonly string[] Trips = TestApp.Login.Append("pick 0 0").ToArray();

        /// <summary>... and the shift started at the first base.</summary>
        static readonly string[] Shift = Trips.Concat(new[] { "tap Start Shift", "pick 0 0", "answer YES" }).ToArray();

        /// <summary>Default seed: the D2G trip (its first stop in 20 min) started, on the way to that stop.</summary>
        static readonly string[] OnD2G = Shift.Concat(new[] { "pick 0 0", "tap Start Now" }).ToArray();

        /// <summary>With Seed(-5, 0): the G2D trip (then the first one) started and its gate reached.</summary>
        static readonly string[] AtGate = Shift.Concat(new[] { "pick 0 0", "tap Start Now", "tap Report Bus Arrival" }).ToArray();

        /// <summary>
        /// Boards by a typed booking number: it opens the scanner, switches to manual entry, types
        /// the code and confirms.
        /// </summary>
        static string[] Board(string code) => new[] { "tap scanButton", "tap ic_menu_enter_manually", "type Booking No: " + code, "tap Confirm" };

        static string[] With(string[] prefix, params string[] commands) => prefix.Concat(commands).ToArray();

        /// <summary>The default seed with the G2D trip's gate that many minutes from now (its stops kept apart) and the stop waiting time.</summary>
        static string Seed(int gate, int wait)
        {
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            // The stop waiting time is set on the operations zone, not on any one stop.
            seed["opsZone"]["stopWaitingTime"] = wait;
            // Shifts every stop of the second trip by the same amount, gate - 180 minutes, so the
            // gaps between stops stay as they are; a stop at atMinutes 180 ends at gate, for
            // example -5 (five minutes ago) or 30.
            foreach (var stop in seed["vehicles"][0]["periods"][0]["trips"][1]["stops"].AsArray())
                stop["atMinutes"] = stop["atMinutes"].GetValue<double>() - 180 + gate;
            // A GUID in the name keeps each call's seed apart from the others.
            var path = Path.Combine(Path.GetTempPath(), "galmelio-seed-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, seed.ToJsonString());
            return path;
        }

        /// <summary>The screen printed after the n-th run of the command.</summary>
        static string After(string screens, string command, int n = 1) =>
            screens.Split("\n> ").Where(s => s.StartsWith(command + "\n", StringComparison.Ordinal)).ElementAt(n - 1);

        /// <summary>
        /// Re-parses the state as a JsonNode so a trip can be indexed and its stops looked up by
        /// id, as the asserts do.
        /// </summary>
        static JsonNode Trip(int index) => JsonNode.Parse(TestApp.BackendState().GetRawText())["trips"][index];

        [Fact]
        public void AllTripsShowsThePeriodsTripsOpensDetailsAndRefreshFetchesUpdates()
        {
            // The gate five minutes in the past puts the G2D trip first in the list, ahead of the
            // D2G trip.
            TestApp.FreshBackend(Seed(-5, 0));
            TestApp.FreshDevice();
            // Saves the first phone's folder so the test can return to it after a second device
            // runs.
            var phone = Environment.GetEnvironmentVariable("GALMELIO_DATA");
            var screens = TestApp.Run(With(Shift, "pick 0 1"));
            Assert.Contains("[0] Next | Orly Airport Terminal 4 - Paris East |", After(screens, "answer YES"));
            Assert.Contains("[1] Paris Centre - CDG Airport Terminal 2E |", After(screens, "answer YES"));
            Assert.Contains("[TripDetailsPage]\nlabel placeholderLabel: Start\nlabel textLabel: Paris Centre", TestApp.LastScreen(screens));

            // a second phone in the same shuttle completes the G2D trip (nobody at the gate)
            TestApp.FreshDevice();
            // A fresh device on the same shuttle completes the G2D trip; the gps fix is the
            // position the sync screen needs before the trip closes.
            TestApp.Run(With(Trips, "pick 0 0", "tap Start Now", "tap Report Bus Arrival", "tap Report Bus Departure", "answer CONFIRM", "gps 48.7233 2.3795"));
            Assert.Equal("COMPLETED", (string)Trip(1)["tripStatus"]);

            // the first phone starts offline with its trips as they were; back online, a refresh fetches the update
            Environment.SetEnvironmentVariable("GALMELIO_DATA", phone);
            // Shuts the in-process cache so that RunHere opens it again under the restored folder.
            BlobCache.Shutdown();
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            // RunHere runs in this process because the network switch set above applies only here;
            // a new host process would start online.
            screens = TestApp.RunHere("answer OK", "net on", "tap Refresh"); // in this process: its network is off at the start
            Assert.Contains("dialog: Unable to refresh the trips. [OK]", After(screens, "launch MainActivity"));
            // Turning the network back on does not update the list; only the refresh that follows
            // shows the trip as completed and moves Next to the other trip.
            Assert.Contains("[0] Next | Orly Airport Terminal 4 - Paris East | ", After(screens, "net on"));
            Assert.Contains("[0] Completed | Orly Airport Terminal 4 - Paris East | ", TestApp.LastScreen(screens));
            Assert.Contains("[1] Next | Paris Centre - CDG Airport Terminal 2E | ", TestApp.LastScreen(screens));
        }

        [Fact]
        public void TripDetailsShowsTheTripAndStartsItOnlyWhenAllowed()
        {
            TestApp.FreshBackend();
            TestApp.FreshDevice();
            var screens = TestApp.Run(With(Trips, "pick 0 0"));
            Assert.Contains("label textLabel: Paris Centre\nlabel placeholderLabel: Finish\nlabel textLabel: CDG Airport Terminal 2E", TestApp.LastScreen(screens));
            Assert.Contains("label: Stops\nlabel: 3\nlabel: Num of Passengers:\nlabel: 3\nlabel: Num of Infants:\nlabel: 1\nlabel: Num of Luggage:\nlabel: 3\nlabel LeftTimeLabel: Left Time ", TestApp.LastScreen(screens));
            Assert.Contains("markers: vehicle_pin at 0,0; outstanding_task 1 at 48.8556,2.3585; outstanding_task 2 at 48.8738,2.332; at_destination at 49.004,2.571", TestApp.LastScreen(screens));
            Assert.Contains("button: Start Now (disabled)", TestApp.LastScreen(screens)); // the shift is not running

            // A second run on the same device starts the shift, opens the G2D trip, goes back,
            // opens the D2G trip and tries to start it once offline and once online.
            screens = TestApp.Run("tap Start Shift", "pick 0 0", "answer YES", "pick 0 1", "tap Refresh", "back", "pick 0 0", "net off", "tap Refresh", "tap Start Now", "answer OK", "net on", "tap Start Now");
            Assert.Contains("button: Start Now (disabled)", After(screens, "pick 0 1")); // the G2D trip is 3 hours away
            Assert.Contains("markers: vehicle_pin at 0,0; at_destination at 48.7233,2.3795; outstanding_task 1 at 48.849,2.337; outstanding_task 2 at 48.8655,2.376\n", After(screens, "tap Refresh")); // not its cancelled stop
            // The second "pick 0 0" is the one that opens the D2G trip; the first one picked the
            // shift's base.
            Assert.Contains("button: Start Now\n", After(screens, "pick 0 0", 2));
            // Offline, the start is queued, and the backend still ends up showing the trip as in
            // process.
            Assert.Contains("dialog: It looks like there is no internet connection. <BR>Trip will be automatically started", After(screens, "tap Start Now"));
            Assert.Contains("== On a Trip [InTransitPage]", TestApp.LastScreen(screens));
            Assert.Equal("IN_PROCESS", (string)Trip(0)["tripStatus"]);
        }

        [Fact]
        public void InTransitShowsTheNextStopNavigatorsCommentsAndPinsThenArrives()
        {
            TestApp.FreshBackend();
            TestApp.FreshDevice();
            // Each call taps the navigator prompt and answers it with the given app.
            string[] navigate(string app) => new[] { "tap Please select your navigator!", "answer " + app };
            // In order: the comments dialog, the next stop's dialog, a first navigator that is not
            // installed, a second one not installed, the second one again (now treated as
            // installed, so its hint comes up), the hint switch with Continue, a last attempt
            // without the hint, then arrival.
            var screens = TestApp.Run(OnD2G.Append("tap Comments").Append("answer OK").Append("tap next_task 1").Append("answer OK")
                .Concat(navigate("Waze")).Append("answer PLAY MARKET").Concat(navigate("TomTom")).Append("answer PLAY MARKET")
                .Concat(navigate("TomTom")).Append("tap switch").Append("tap Continue").Concat(navigate("TomTom")).Append("tap Report Bus Arrival").ToArray());
            Assert.Contains("label: 15 Rue de Rivoli, 75004 Paris\nlabel: Num of Passengers:\nlabel: 2\nlabel: Num of Infants:\nlabel: 1\nlabel: Num of Luggage:\nlabel: 2", After(screens, "tap Start Now"));
            Assert.Contains("dialog: Comments Camille Bernard: Baby seat needed", After(screens, "tap Comments"));
            Assert.Contains("dialog: 15 Rue de Rivoli, 75004 Paris\nArrival Time: ", After(screens, "tap next_task 1"));
            Assert.Contains("dialog: There is no Waze app installed. [PLAY MARKET][CANCEL]", After(screens, "answer Waze"));
            Assert.Contains("outside app started: VIEW market://details?id=com.waze", After(screens, "answer PLAY MARKET"));
            Assert.Contains("dialog: There is no TomTomGO app installed. [PLAY MARKET][CANCEL]", After(screens, "answer TomTom"));
            Assert.Contains("[TomTomSetupHintPage]", After(screens, "answer TomTom", 2)); // installed from the market: the hint first
            Assert.Contains("switch: on", After(screens, "tap switch"));
            Assert.Contains("outside app started: VIEW google.navigation:q=48.8556,2.3585&mode=d", After(screens, "tap Continue"));
            Assert.DoesNotContain("[TomTomSetupHintPage]", After(screens, "answer TomTom", 3)); // not reminded: straight to TomTom
            Assert.Contains("outside app started: VIEW google.navigation:q=48.8556,2.3585&mode=d", After(screens, "answer TomTom", 3));
            Assert.Contains("== Boarding (1/2) [StopPage]", TestApp.LastScreen(screens));
            // The first stop is found in the stored trip by its id.
            Assert.Equal("ARRIVED", (string)Trip(0)["stops"]["5f000000-0000-4000-8000-000000000011"]["stopStatus"]);
        }

        [Fact]
        public void StopListsItsBookingsBoardsByScannedOrTypedCodeAndDeparts()
        {
            TestApp.FreshBackend();
            TestApp.FreshDevice();
            // Script: arrive, open and call the first booking, try to depart, then scan a
            // malformed code, an unknown booking and the real one, retype the same code by hand,
            // and depart again.
            var screens = TestApp.Run(With(OnD2G, "tap Report Bus Arrival", "pick BookingList 0", "tap +33 6 12 34 56 78", "back",
                "tap Report Bus Departure", "answer OK", "tap scanButton", "scan hello", "answer CANCEL", "scan 111111", "answer CANCEL", "scan 482913")
                .Concat(Board("482913")).Concat(new[] { "answer CANCEL", "back", "tap Report Bus Departure" }).ToArray());
            Assert.Contains("[0] Camille Bernard | Booking No: | 482913 | Num of Passengers: | 2 | Status: | Assigned", After(screens, "tap Report Bus Arrival"));
            Assert.Contains("== Ticket info [TicketInfoPage]\nlabel: Camille Bernard\nbutton: +33 6 12 34 56 78", After(screens, "pick BookingList 0"));
            Assert.Contains("dialer opened: +33 6 12 34 56 78", After(screens, "tap +33 6 12 34 56 78"));
            // Departing while the only booking is still assigned is refused.
            Assert.Contains("dialog: Trip cannot be completed. There are unboarded passengers. [OK]", After(screens, "tap Report Bus Departure"));
            Assert.Contains("dialog: Warning The value must have a wrong format.", After(screens, "scan hello"));
            Assert.Contains("dialog: Warning Booking %1 isn't found.", After(screens, "scan 111111"));
            Assert.Contains("[0] Camille Bernard | Booking No: | 482913 | Num of Passengers: | 2 | Status: | Boarded", After(screens, "scan 482913"));
            // Entering a code that has already been scanned is refused.
            Assert.Contains("dialog: Warning Passenger has been boarded before.", After(screens, "tap Confirm"));
            Assert.Contains("== On a Trip [InTransitPage]\nlabel: 8 Boulevard Haussmann, 75009 Paris", TestApp.LastScreen(screens));
            Assert.Equal("BOARDED", (string)Trip(0)["bookings"][0]["bookingStatus"]);
            // After boarding, the departure goes through and the stop is stored as departed.
            Assert.Equal("DEPARTED", (string)Trip(0)["stops"]["5f000000-0000-4000-8000-000000000011"]["stopStatus"]);
        }

        [Fact]
        public void CompletingATripSyncsClosesItAndReturnsToTheTrips()
        {
            TestApp.FreshBackend(Seed(-5, 0));
            TestApp.FreshDevice();
            // AtGate with Seed(-5, 0) reaches the gate of the G2D trip, which is now first, and
            // then departs with nobody boarded.
            var screens = TestApp.Run(With(AtGate, "tap Report Bus Departure", "answer CONFIRM", "gps 48.7233 2.3795", "pick 0 0", "tap Start Now", "answer CALL THE OPERATOR"));
            // No booking has boarded at the gate, so departing asks for confirmation.
            Assert.Contains("dialog: Cannot trip because of no passengers [CONFIRM][CANCEL]", After(screens, "tap Report Bus Departure"));
            // Confirming opens the sync screen, and the list shows the trip as completed only
            // after the gps fix.
            Assert.Contains("[SyncTripScreen]\nlabel: Files are Syncronizing. Please wait…", After(screens, "answer CONFIRM"));
            Assert.Contains("[0] Completed | Orly Airport Terminal 4 - Paris East | ", After(screens, "gps 48.7233 2.3795"));
            Assert.Equal("COMPLETED", (string)Trip(1)["tripStatus"]);
            // the closed trip's details offer the start, which the backend refuses
            Assert.Contains("dialog: Something went wrong, unable to start the trip at the moment.", After(screens, "tap Start Now", 2));
        }

        [Fact]
        public void G2DDepartureLeavesPassengersBehindDropsTheirStopsAndTheLastStopCompletesTheTrip()
        {
            TestApp.FreshBackend(Seed(-5, 0));
            TestApp.FreshDevice();
            // Cancelling the first departure prompt keeps every booking. After one booking boards,
            // confirming the departure leaves the other two behind.
            var screens = TestApp.Run(AtGate.Concat(new[] { "tap Report Bus Departure", "answer CANCEL" }).Concat(Board("264801")) // cancelled: nobody is left behind
                .Concat(new[] { "tap Report Bus Departure", "answer CONFIRM", "tap Report Bus Arrival", "tap Complete Trip", "gps 48.849 2.337" }).ToArray());
            // The third booking is still assigned at the moment of departure.
            Assert.Contains("[2] Lea Laurent | Booking No: | 517320 | Num of Passengers: | 3 | Status: | Assigned", After(screens, "tap Confirm"));
            Assert.Contains("dialog: Cannot trip because of no passengers [CONFIRM][CANCEL]", After(screens, "tap Report Bus Departure"));
            Assert.Contains("label: 22 Rue de Vaugirard, 75006 Paris", After(screens, "answer CONFIRM"));
            // Only one stop remains ahead; the stops of the bookings left behind no longer show.
            Assert.Contains("markers: vehicle_pin at 0,0; completed_flight at 48.7233,2.3795; next_task 1 at 48.849,2.337\n", After(screens, "answer CONFIRM"));
            // The second arrival reaches the last stop, which offers to complete the trip.
            Assert.Contains("== Drop Off Passengers (1/1) [StopPage]", After(screens, "tap Report Bus Arrival", 2));
            Assert.Contains("button: Complete Trip", After(screens, "tap Report Bus Arrival", 2));
            Assert.Contains("[0] Completed | Orly Airport Terminal 4 - Paris East | ", TestApp.LastScreen(screens));
            var trip = Trip(1);
            Assert.Equal("COMPLETED", (string)trip["tripStatus"]);
            // The boarded booking ends completed and the two left behind end as shown, in the
            // backend's booking order.
            Assert.Equal(new[] { "COMPLETED", "CANCELLED", "NO_SHOW" }, trip["bookings"].AsArray().Select(b => (string)b["bookingStatus"]));
        }

        [Fact]
        public void ArrivalAtTheGateBeforeItsTimeIsRefused()
        {
            // The gate is 30 minutes ahead with a stop waiting time of 2, so reporting arrival now
            // is too early.
            TestApp.FreshBackend(Seed(30, 2));
            TestApp.FreshDevice();
            var screens = TestApp.Run(With(Shift, "pick 0 1", "tap Start Now", "tap Report Bus Arrival", "answer OK"));
            Assert.Contains("label: Orly Airport Terminal 4, 94390 Orly", After(screens, "tap Report Bus Arrival"));
            Assert.Contains("dialog: You can report an actual arrival only within 20 minutes of the scheduled pickup time. ", After(screens, "tap Report Bus Arrival"));
            // The refused arrival leaves the gate stop as new in the backend.
            Assert.Equal("NEW", (string)Trip(1)["stops"]["5f000000-0000-4000-8000-000000000021"]["stopStatus"]);
        }

        [Fact]
        public void CompletingOfflineShowsTheConnectivityMessageAndTheTripGoesOutOnceOnline()
        {
            TestApp.FreshBackend(Seed(-5, 0));
            TestApp.FreshDevice();
            // The network goes off before the confirm, so the first gps fix shows the offline
            // dialog; the second fix, after the network is back, sends the completion.
            var screens = TestApp.Run(With(AtGate, "tap Report Bus Departure", "net off", "answer CONFIRM", "gps 48.7233 2.3795", "answer OK", "net on", "gps 48.7233 2.3795"));
            Assert.Contains("dialog: It looks like there is no internet connection. <BR>This trip will be completed automatically", After(screens, "gps 48.7233 2.3795"));
            // The trip completed offline reaches the backend once the device is online again.
            Assert.Equal("COMPLETED", (string)Trip(1)["tripStatus"]);
        }
    }
}

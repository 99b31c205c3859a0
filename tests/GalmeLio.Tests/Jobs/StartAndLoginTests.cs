/*
 * Drives the app end to end for the start, login, shuttle check-in and period-selection screens.
 * Each test resets the backend and the device folder, then runs the host as a separate process
 * with scripted commands. It checks the printed screens, split at the "\n> " prompt, and the
 * backend's stored state. Runs within one test share the device folder that FreshDevice set, so
 * each launch starts from what earlier runs stored. Seed writes an edited copy of seed.json that
 * FreshBackend then loads.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GalmeLio.Core.Settings;
using MvvmCross;
using Xunit;

namespace GalmeLio.Tests.Jobs
{
    /// <summary>Jobs 1-4 through the host: start routing, driver login, shuttle check-in, select period.</summary>
    public class StartAndLoginTests
    {
        /// <summary>
        /// Only commands that contain the default plate change, so the usual login script checks in
        /// a different vehicle.
        /// </summary>
        static string[] LoginWith(string plate) => TestApp.Login.Select(c => c.Replace("AB-123-CD", plate)).ToArray();

        /// <summary>The screen printed right after the launch.</summary>
        static string Launched(string screens) => screens.Split("\n> ")[1];

        /// <summary>The screen printed after the first command that starts so.</summary>
        static string After(string screens, string command) => screens.Split("\n> ").First(s => s.StartsWith(command));

        /// <summary>A vehicle as the backend keeps it.</summary>
        static System.Text.Json.JsonElement Vehicle(string plate) =>
            TestApp.BackendState().GetProperty("vehicles").EnumerateArray().First(v => v.GetProperty("licensePlate").GetString() == plate);

        /// <summary>The backend's seed, changed, in a file of its own.</summary>
        static string Seed(Action<JsonNode> change)
        {
            // Parses the seed next to the test binaries and lets the caller edit the tree in
            // place.
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            change(seed);
            // The edited seed goes to a new temp file, so seed.json itself stays as it is for
            // other tests.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, seed.ToJsonString());
            return path;
        }

        /// <summary>
        /// Every Run is a new host process on the same device folder, so each launch screen shows
        /// how the app routes on what the previous runs stored.
        /// </summary>
        [Fact]
        public void StartRoutesByWhatTheDeviceKept()
        {
            TestApp.FreshDevice();
            TestApp.FreshBackend();

            // The login goes through but the vehicle is refused, so the next launch lands on
            // check-in with the driver already known rather than on login.
            var login = TestApp.Run(LoginWith("EF-456-GH"));
            Assert.Contains("[DriverLoginPage]", Launched(login));
            Assert.Contains("dialog: Warning Currently unavailable due to maintenance.", TestApp.LastScreen(login));

            // Checks in the default plate by hand and answers the dialog that follows.
            var checkIn = TestApp.Run("type Vehicle Number AB-123-CD", "tap Confirm", "answer OK");
            Assert.Contains("[ManualCheckinPage]", Launched(checkIn));
            Assert.Contains("label: Jean Dupont", Launched(checkIn));

            // "pick 0 0" takes the first item of the first list, here the period; the next launch
            // then goes straight to the trips.
            var period = TestApp.Run("pick 0 0");
            Assert.Contains("[SelectPeriodPage]", Launched(period));

            // Run copies the host's log to Console.Error, so redirecting it around one run
            // captures whether that launch started the beacon.
            var log = new StringWriter();
            var stderr = Console.Error;
            Console.SetError(log);
            // Restoring the stream in finally keeps later output on the real stderr even when the
            // assert fails.
            try { Assert.Contains("[AllTripsPage]", Launched(TestApp.Run())); }
            finally { Console.SetError(stderr); }
            Assert.Contains("BeaconStarted", log.ToString());
        }

        [Fact]
        public void LoginInFrenchActsWithAllThreeFieldsAndLoadsTheDriver()
        {
            TestApp.FreshDevice();
            TestApp.FreshBackend();

            // Picks the second language before the login script runs, so every label checked below
            // is the French text.
            var screens = TestApp.Run(new[] { "tap SelectLocaleBtn", "pick LanguagesList 1", "tap Apply" }.Concat(TestApp.Login).ToArray());

            // With the login and password typed but no plate yet, the button is still disabled.
            var twoFilled = After(screens, "type PasswordEntry");
            Assert.Contains("label D2GLogo: Connexion chauffeur", twoFilled);
            Assert.Contains("button LoginButton: Se connecter (disabled)", twoFilled);
            // The trailing newline rules out the "(disabled)" suffix, so once the plate is typed
            // the button is enabled.
            Assert.Contains("button LoginButton: Se connecter\n", After(screens, "type PlateEntry"));
            Assert.Contains("== Choisissez votre service", TestApp.LastScreen(screens));
            Assert.Contains("[SelectPeriodPage]", TestApp.LastScreen(screens));
            // Read through SecureStorage in this process, which uses the GALMELIO_DATA folder the
            // host run was given.
            Assert.Equal("Jean Dupont", Xamarin.Essentials.SecureStorage.GetAsync("Username").Result); // as UserSettings keeps it
        }

        [Fact]
        public void LoginFailuresShowWhatTheCodeMapsThemTo()
        {
            TestApp.FreshDevice();
            TestApp.FreshBackend();

            // Only the password command contains that text, so the login and the plate stay valid.
            var wrong = TestApp.Run(TestApp.Login.Select(c => c.Replace("galme2024", "wrong")).ToArray());
            Assert.Contains("dialog: Warning Incorrect combination of username and password. Please, try again.", TestApp.LastScreen(wrong));

            // Raising the seed's minimum version above the app's 1.0.0 makes an otherwise valid
            // login fail with the outdated message.
            TestApp.FreshBackend(Seed(s => s["minAppVersion"] = "9.0.0"));
            var outdated = TestApp.Run(TestApp.Login);
            Assert.Contains("dialog: Warning Application version 1.0.0 is outdated, please update to 9.0.0 or later", TestApp.LastScreen(outdated));

            try
            {
                // With the backend stopped, the app finds no server at the fixed URL.
                TestApp.StopBackend();
                var offline = TestApp.Run(TestApp.Login);
                Assert.Contains("dialog: Warning Check your internet connection.", TestApp.LastScreen(offline));
            }
            finally { TestApp.FreshBackend(); }
        }

        /// <summary>
        /// The login's plate is held by another driver, so check-in is refused and the later scans
        /// start from the check-in page.
        /// </summary>
        [Fact]
        public void ScannedShuttleChecksInPastEachRefusalAndLogOutChecksItOut()
        {
            TestApp.FreshDevice();
            TestApp.FreshBackend();

            var taken = TestApp.Run(LoginWith("NP-012-QR"));
            Assert.Contains("dialog: Warning Check-in failed: shuttle already in use by other driver.", TestApp.LastScreen(taken));

            // One run scans four codes in order and answers each dialog: an unknown plate, one
            // under maintenance, a deactivated one, then the default plate, which is accepted.
            var screens = TestApp.Run("tap Scan Shuttle Code", "scan ZZ-999-ZZ", "answer OK", "scan EF-456-GH", "answer OK",
                "scan JK-789-LM", "answer OK", "scan AB-123-CD", "answer OK");
            Assert.Contains("dialog: Warning Vehicle Number isn't found.", After(screens, "scan ZZ"));
            Assert.Contains("dialog: Warning Currently unavailable due to maintenance.", After(screens, "scan EF"));
            Assert.Contains("dialog: Warning Vehicle has been deactivated.", After(screens, "scan JK"));
            Assert.Contains("dialog: Confirmation Selected Vehicle Number is Mercedes Sprinter.", After(screens, "scan AB"));
            Assert.Contains("[SelectPeriodPage]", TestApp.LastScreen(screens));
            // The backend records the check-in by setting the vehicle's driver to the login name,
            // and logging out sets it back to null.
            Assert.Equal("jdupont", Vehicle("AB-123-CD").GetProperty("driver").GetString());

            Assert.Contains("[DriverLoginPage]", TestApp.LastScreen(TestApp.Run("tap Log Out")));
            Assert.Null(Vehicle("AB-123-CD").GetProperty("driver").GetString());
        }

        [Fact]
        public void PeriodsListTheCurrentFirstAndThePickedOneOpensItsTrips()
        {
            TestApp.FreshDevice();
            TestApp.FreshBackend(Seed(s =>
            {
                // Moves the first vehicle's first period to the end of its list, so the period
                // listed first shows the app's own ordering, not the seed's.
                var periods = s["vehicles"][0]["periods"].AsArray();
                var current = periods[0];
                periods.RemoveAt(0);
                periods.Add(current);
            }));

            var screens = TestApp.Run(TestApp.Login.Append("pick 0 0").ToArray());

            Assert.Contains("[0] Roissy North depot | 12 Rue de la Belle Etoile, 95700 Roissy-en-France | Current", screens);
            Assert.Contains("[AllTripsPage]", TestApp.LastScreen(screens));
            Assert.Contains("Paris Centre - CDG Airport Terminal 2E", TestApp.LastScreen(screens));
        }
    }
}

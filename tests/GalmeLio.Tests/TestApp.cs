using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Akavache;
using AndroidHost;
using GalmeLio.Backend;
using Microsoft.AspNetCore.Builder;
using Xamarin.Essentials;

namespace GalmeLio.Tests
{
    /// <summary>
    /// The app as a person meets it: the Android host stand-in playing the device, against one backend
    /// stand-in started in-process on a loopback port for the whole run (the app's HTTP root can be set
    /// only once). Each test can ask for a fresh backend (its seed, times from now) and a fresh device.
    /// </summary>
    static class TestApp
    {
        static WebApplication backend;
        static string api;

        public static string Api
        {
            get
            {
                if (api == null)
                    FreshBackend();
                return api;
            }
        }

        public static void FreshBackend(string seedPath = null)
        {
            // The old server is stopped before a new one binds. Only the first start asks for port
            // 0 (any free port); later starts reuse that address, since the app's HTTP root can be
            // set only once.
            backend?.StopAsync().GetAwaiter().GetResult();
            backend = BackendApp.StartAsync(api ?? "http://127.0.0.1:0", seedPath).GetAwaiter().GetResult();
            api ??= backend.Urls.First();
        }

        /// <summary>Stops the backend: the app finds no server until the next FreshBackend.</summary>
        public static void StopBackend() => backend?.StopAsync().GetAwaiter().GetResult();

        /// <summary>A device that has never run the app: its own data folder; an app started in this process before is gone.</summary>
        public static void FreshDevice()
        {
            Stubs.AppProcess.End();
            var folder = Path.Combine(Path.GetTempPath(), "galmelio-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("GALMELIO_DATA", folder);
            // The in-process cache is shut down so it reopens on the new folder, not the previous
            // device's.
            BlobCache.Shutdown();
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
        }

        /// <summary>
        /// Starts the app through the host in a process of its own (as a person starts it: nothing of an earlier
        /// start lives on), plays the commands, quits; the screens printed. What the app logs goes to Console.Error.
        /// </summary>
        public static string Run(params string[] commands)
        {
            // The host's build folder is found by swapping the tests path segment in this
            // assembly's folder for stubs/android-host.
            var host = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "GalmeLio.Tests"), Path.Combine("stubs", "android-host")), "android-host.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{host}\" --api {Api}")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
            };
            start.Environment["GALMELIO_DATA"] = Environment.GetEnvironmentVariable("GALMELIO_DATA");
            using var device = Process.Start(start);
            // Stderr is read asynchronously while stdout is read to the end, so neither pipe can
            // fill and block the child.
            var log = device.StandardError.ReadToEndAsync();
            // "quit" is appended so the app exits, and closing stdin ends its input.
            device.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
            device.StandardInput.Close();
            var screens = device.StandardOutput.ReadToEnd();
            device.WaitForExit();
            // The child's log is passed on here, and this is where the test checking
            // "BeaconStarted" reads it.
            Console.Error.Write(log.GetAwaiter().GetResult());
            return screens;
        }

        /// <summary>As Run, in this process: the running app's services can be reached through Mvx.IoCProvider after it.</summary>
        public static string RunHere(params string[] commands)
        {
            var screens = new StringWriter();
            DeviceHost.Run(new StringReader(string.Join("\n", commands.Append("quit"))), screens, Api);
            return screens.ToString();
        }

        /// <summary>The screen printed after the last command.</summary>
        public static string LastScreen(string screens) => screens.Substring(screens.LastIndexOf("\n> ", StringComparison.Ordinal) + 1);

        public static readonly string[] Login =
        {
            "type LoginEntry jdupont", "type PasswordEntry galme2024", "type PlateEntry AB-123-CD", "tap LoginButton"
        };

        /// <summary>What the backend stored (its /debug/state).</summary>
        public static JsonElement BackendState()
        {
            using var http = new HttpClient(new HttpClientHandler { UseProxy = false }); // the device's network switch is not the tests'
            return JsonDocument.Parse(http.GetStringAsync(Api + "/debug/state").GetAwaiter().GetResult()).RootElement;
        }
    }
}

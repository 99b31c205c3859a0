using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Akavache;
using AndroidHost;
using GalmeLio.Backend;
using Microsoft.AspNetCore.Builder;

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
            backend?.StopAsync().GetAwaiter().GetResult();
            backend = BackendApp.StartAsync(api ?? "http://127.0.0.1:0", seedPath).GetAwaiter().GetResult();
            api ??= backend.Urls.First();
        }

        /// <summary>Stops the backend: the app finds no server until the next FreshBackend.</summary>
        public static void StopBackend() => backend?.StopAsync().GetAwaiter().GetResult();

        /// <summary>A device that has never run the app: its own data folder.</summary>
        public static void FreshDevice()
        {
            var folder = Path.Combine(Path.GetTempPath(), "galmelio-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("GALMELIO_DATA", folder);
            BlobCache.Shutdown();
        }

        /// <summary>Starts the app through the host, plays the commands, quits; the screens printed.</summary>
        public static string Run(params string[] commands)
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
            using var http = new HttpClient();
            return JsonDocument.Parse(http.GetStringAsync(Api + "/debug/state").GetAwaiter().GetResult()).RootElement;
        }
    }
}

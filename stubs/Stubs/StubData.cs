// Helper of the stand-ins: the one data folder where the file-backed stand-ins (Preferences,
// SecureStorage, Akavache) keep the app's state, so that a restarted app finds it.
// GALMELIO_DATA moves it; the default is a folder in the user's local application data.
// AppProcess: the life of the app's process as the Android host plays it in a .NET process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json;

namespace Stubs
{
    public static class StubData
    {
        public static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("GALMELIO_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GalmeLio");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>A string dictionary kept in one JSON file of the data folder.</summary>
        public sealed class FileDictionary
        {
            readonly string name;
            public FileDictionary(string name) => this.name = name;

            string PathOf() => Path.Combine(Folder, name + ".json");

            public Dictionary<string, string> Load()
            {
                lock (this)
                {
                    var path = PathOf();
                    return File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
            }

            public void Change(Action<Dictionary<string, string>> change)
            {
                lock (this)
                {
                    var data = Load();
                    change(data);
                    File.WriteAllText(PathOf(), JsonConvert.SerializeObject(data));
                }
            }
        }
    }

    /// <summary>The app's process, as the Android host plays it: begun on the device thread, it flows into all that the
    /// app starts from there (timers, continuations). A device runs one: a new start of the app, or a fresh device,
    /// ends the one before, and what of it still runs has no network and gets no events (a .NET process that plays
    /// several starts of the app, as the tests do, keeps an earlier start's timers).</summary>
    public static class AppProcess
    {
        static readonly AsyncLocal<CancellationTokenSource> current = new AsyncLocal<CancellationTokenSource>();
        static CancellationTokenSource latest;

        public static void Begin()
        {
            End();
            current.Value = latest = new CancellationTokenSource();
        }

        public static void End() => latest?.Cancel();

        /// <summary>The life of the calling code's process: cancelled once that process ended.</summary>
        public static CancellationToken Life => current.Value?.Token ?? CancellationToken.None;
    }
}

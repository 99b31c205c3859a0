// Helper of the stand-ins: the one data folder where the file-backed stand-ins (Preferences,
// SecureStorage, Akavache) keep the app's state, so that a restarted app finds it.
// GALMELIO_DATA moves it; the default is a folder in the user's local application data.
using System;
using System.Collections.Generic;
using System.IO;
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
}

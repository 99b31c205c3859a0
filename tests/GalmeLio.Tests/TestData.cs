using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace GalmeLio.Tests
{
    static class TestData
    {
        /// <summary>The tests' own data folder, set before any stand-in opens its files.</summary>
        [ModuleInitializer]
        internal static void UseOwnDataFolder()
        {
            // A fresh GUID each run keeps this run's files apart from any earlier run's.
            var folder = Path.Combine(Path.GetTempPath(), "galmelio-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("GALMELIO_DATA", folder);
        }
    }
}

using System;
using System.IO;
using AndroidHost;
using Xunit;

namespace GalmeLio.Tests.Host
{
    public class HostStartTests
    {
        [Fact]
        public void FirstStartThroughTheHostShowsTheDriverLogin()
        {
            var data = Environment.GetEnvironmentVariable("GALMELIO_DATA");
            Environment.SetEnvironmentVariable("GALMELIO_DATA", Path.Combine(data, "host-" + Guid.NewGuid().ToString("N")));
            try
            {
                var screen = new StringWriter();
                DeviceHost.Run(new StringReader("quit\n"), screen, "http://127.0.0.1:9");

                Assert.Contains("[DriverLoginPage]", screen.ToString());
                Assert.Contains("entry LoginEntry: \"\" (Username)", screen.ToString());
                Assert.Contains("button LoginButton: Login (disabled)", screen.ToString());
            }
            finally
            {
                Environment.SetEnvironmentVariable("GALMELIO_DATA", data);
            }
        }
    }
}

/*
 * Starts the app through the host on a fresh device with no commands and checks that the driver
 * login page shows an empty username field and a disabled login button.
 */
using Xunit;

namespace GalmeLio.Tests.Host
{
    public class HostStartTests
    {
        [Fact]
        public void FirstStartThroughTheHostShowsTheDriverLogin()
        {
            TestApp.FreshDevice();

            var screen = TestApp.Run();

            Assert.Contains("[DriverLoginPage]", screen);
            Assert.Contains("entry LoginEntry: \"\" (Username)", screen);
            Assert.Contains("button LoginButton: Login (disabled)", screen);
        }
    }
}

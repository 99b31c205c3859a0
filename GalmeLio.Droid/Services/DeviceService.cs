/*
 * Opens the system app-details settings screen for this package, using a package: URI built from
 * the current package name.
 */
using Android.Content;
using GalmeLio.Core.Services.Platform.Abstraction;
using Plugin.CurrentActivity;

namespace GalmeLio.Droid.Services
{
    public class DeviceService : IDeviceService
    {
        public void OpenSettings()
        {
            var uri = Android.Net.Uri.Parse($"package:{Android.App.Application.Context.PackageName}");
            var intent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS", uri);

            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }
    }
}

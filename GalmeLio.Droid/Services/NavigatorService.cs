/*
 * Checks which turn-by-turn navigation apps can be launched and starts navigation to a coordinate
 * in the chosen one. Availability is tested by whether some activity resolves the app's URI
 * scheme, or for TomTom by looking up its package. Navigate then builds the matching intent and
 * starts it from the current activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using GalmeLio.Core.Services.Trips;
using GalmeLio.Core.Services.Trips.Abstraction;
using Plugin.CurrentActivity;

namespace GalmeLio.Droid.Services
{
    public class NavigatorService : INavigatorService
    {
        private Activity activity => CrossCurrentActivity.Current.Activity;

        public bool IsNavigatorAvailable(Navigator navigator)
        {
            // Stays false for any Navigator value not handled below.
            var isAvailable = false;
            Uri uri = null;

            switch (navigator)
            {
                case Navigator.Waze:
                    uri = Uri.Parse("waze://");
                    var wazeIntent = new Intent(Intent.ActionView, uri);
                    isAvailable = wazeIntent.ResolveActivity(CrossCurrentActivity.Current.Activity.PackageManager) != null;
                    break;
                case Navigator.TomTom:
                    isAvailable = isPackageInstalled("com.tomtom.gplay.navapp");
                    break;
                case Navigator.Default:
                    uri = Uri.Parse("google.navigation:");
                    var mapIntent = new Intent(Intent.ActionView, uri);
                    isAvailable = mapIntent.ResolveActivity(CrossCurrentActivity.Current.Activity.PackageManager) != null;
                    break;
            }

            return isAvailable;
        }

        public void Navigate(Navigator navigator, double latitude, double longitude)
        {
            // Current-culture formatting may use a comma as decimal separator, so 52,37 becomes
            // 52.37 and the URI reads as a coordinate.
            var strLatitude = latitude.ToString().Replace(',', '.');
            var strLongitude = longitude.ToString().Replace(',', '.');
            Intent intent = null;

            switch (navigator)
            {
                case Navigator.Waze:
                    // %2C is the URL-encoded comma between latitude and longitude.
                    intent = new Intent(Intent.ActionView, Uri.Parse("waze://?ll=" + strLatitude + "%2C" + strLongitude + "&navigate=yes"));
                    break;
                case Navigator.TomTom:
                    intent = new Intent(Intent.ActionView, Uri.Parse("google.navigation:q=" + strLatitude + "," + strLongitude + "&mode=d"));
                    var launchIntent = activity.PackageManager.GetLaunchIntentForPackage("com.tomtom.gplay.navapp");
                    // Sends the generic google.navigation intent straight to TomTom's launch
                    // component. This case needs the package installed, which isPackageInstalled
                    // checks, because launchIntent.Component is read directly.
                    intent.SetComponent(launchIntent.Component);
                    break;
                case Navigator.Default:
                    intent = new Intent(Intent.ActionView, Uri.Parse("google.navigation:q=" + strLatitude + "," + strLongitude + "&mode=d"));
                    break;
            }

            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        private bool isPackageInstalled(string packageName)
        {
            try
            {
                // GetPackageInfo throws NameNotFoundException for an unknown package, which is
                // turned into false.
                CrossCurrentActivity.Current.Activity.PackageManager.GetPackageInfo(packageName, 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }
    }
}

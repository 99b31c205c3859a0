/*
 * Opens a fixed distribution web page by sending an ACTION_VIEW intent from the current activity,
 * so the system picks the app that handles it.
 */
using Android.Content;
using GalmeLio.Core.Services.Platform.Abstraction;
using Plugin.CurrentActivity;

namespace GalmeLio.Droid.Services
{
    public class AppCenterService : IAppCenterService
    {
        const string AppCenterPage = "https://install.appcenter.ms/orgs/example-org/apps/example-driver-app";

        public void OpenAppCenterPage()
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(AppCenterPage));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }
    }
}

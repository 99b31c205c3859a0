using System.Collections.Generic;
using Android.Content;
using Android.Net;
using GalmeLio.Core.Services.Platform.Abstraction;
using Plugin.CurrentActivity;

namespace GalmeLio.Droid.Services
{
    public class MarketService : IMarketService
    {
        private readonly Dictionary<ApplicationName, string> appMapping = new Dictionary<ApplicationName, string>()
        {
            { ApplicationName.Waze, "com.waze" },
            { ApplicationName.TomTom, "com.tomtom.gplay.navapp" }
        };

        public void OpenMarketPage(ApplicationName applicationName)
        {
            // Names without an entry in appMapping are ignored, and nothing opens.
            if (appMapping.TryGetValue(applicationName, out var appLink))
            {
                var url = $"market://details?id={appLink}";
                CrossCurrentActivity.Current.Activity.StartActivity(new Intent(Intent.ActionView, Uri.Parse(url)));
            }
        }
    }
}

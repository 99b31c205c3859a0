/*
 * Runs as an Android started, foreground service that subscribes to the system LocationManager and
 * forwards each location to the shared ILocationService singleton. OnCreate resolves that
 * singleton and builds the provider criteria. An intent with the start action posts the ongoing
 * notification, picks the best enabled provider and requests updates, while the stop action
 * unsubscribes and stops the service. Every location, including the last known one at start,
 * reaches HandleNewLocation as a latitude/longitude pair, and isStarted keeps repeated start
 * intents from registering twice.
 */
using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using GalmeLio.Droid.Services;
using MvvmCross;
using LocationManager = Android.Locations.LocationManager;

namespace GalmeLio.Droid.NativeServices
{
    [Service]
    public class LocationService : Service, ILocationListener
    {
        private Criteria criteria;
        private LocationManager manager;

        private global::GalmeLio.Droid.Services.LocationService locationService;
        private bool isStarted = false;

        public override void OnCreate()
        {
            base.OnCreate();

            // The result is cast to the concrete Droid wrapper because HandleNewLocation is called
            // on it directly, so the cast holds only while Setup registers that class for
            // ILocationService.
            locationService = (global::GalmeLio.Droid.Services.LocationService)Mvx.IoCProvider.Resolve<ILocationService>();

            manager = GetSystemService(LocationService) as LocationManager;
            criteria = new Criteria
            {
                Accuracy = Accuracy.Fine,
                PowerRequirement = Power.Medium,
                AltitudeRequired = false,
                SpeedRequired = true,
                BearingRequired = true,
            };
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (intent.Action.Equals(Constants.ActionStartService))
            {
                // A second start intent while already running does nothing, so updates are never
                // requested twice.
                if (!isStarted)
                {
                    // Foreground status is taken before the provider lookup; if no provider is
                    // found, StopForeground(true) removes the notification again.
                    RegisterForegroundService();

                    // enabledOnly is true, so null here means no matching provider is currently
                    // enabled.
                    var provider = manager.GetBestProvider(criteria, true);
                    if (provider == null)
                    {
                        StopForeground(true);
                        StopSelf();
                        return StartCommandResult.NotSticky;
                    }

                    // Asks for at most one update per 1000 ms, and only after moving at least 1
                    // metre.
                    manager.RequestLocationUpdates(provider, 1000, 1, this);

                    // Sends a cached location straight away so listeners need not wait for the
                    // first update.
                    var lastKnownLocation = manager.GetLastKnownLocation(provider);
                    if (lastKnownLocation != null)
                    {
                        locationService.HandleNewLocation(lastKnownLocation.Latitude, lastKnownLocation.Longitude);
                    }

                    isStarted = true;
                }
            }
            else if (intent.Action.Equals(Constants.ActionStopService))
            {
                manager.RemoveUpdates(this);

                StopForeground(true);
                StopSelf();

                isStarted = false;
            }

            // With NotSticky, a service killed by the system is not recreated until another start
            // intent arrives.
            return StartCommandResult.NotSticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnDestroy()
        {
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            // Cancels the foreground notification by the same id passed to StartForeground.
            notificationManager.Cancel(Constants.ServiceRunningNotificationId);

            isStarted = false;

            base.OnDestroy();
        }

        private void RegisterForegroundService()
        {
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            Notification notification = null;

            var applicationName = GetApplicationName(this);
            var messageText = string.Format(global::GalmeLio.Core.Resources.Localization.LocationSharingMessage, applicationName);

            // From Android 8 (API 26) a notification needs a channel, so one is created with high
            // importance. The builder overload without a channel serves older versions.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O) // Check for Oreo and above
            {
                var channelId = "com.briredex.galmelio.locationservice";
                var channelDescription = "LocationService";

                var notificationChannel = new NotificationChannel(channelId, channelDescription, NotificationImportance.High);
                notificationManager.CreateNotificationChannel(notificationChannel);

                notification = new Notification.Builder(this, channelId)
                    .SetContentTitle(applicationName)
                    .SetContentText(messageText)
                    .SetSmallIcon(Resource.Drawable.ic_notification)
                    .SetContentIntent(BuildIntentToShowMainActivity())
                    .SetOngoing(true)
                    .Build();
            }
            else // Otherwise we use fallback
            {
                notification = new Notification.Builder(this)
                    .SetContentTitle(applicationName)
                    .SetContentText(messageText)
                    .SetSmallIcon(Resource.Drawable.ic_notification)
                    .SetContentIntent(BuildIntentToShowMainActivity())
                    .SetOngoing(true)
                    .Build();
            }

            StartForeground(Constants.ServiceRunningNotificationId, notification);
        }

        private PendingIntent BuildIntentToShowMainActivity()
        {
            var notificationIntent = new Intent(this, typeof(MainActivity));
            // ReorderToFront brings an existing MainActivity forward when the notification is
            // tapped, instead of stacking a new one.
            notificationIntent.SetFlags(ActivityFlags.ReorderToFront);

            return PendingIntent.GetActivity(this, 0, notificationIntent, PendingIntentFlags.Immutable);
        }

        public string GetApplicationName(Context context)
        {
            var applicationInfo = context.ApplicationInfo;
            var stringId = applicationInfo.LabelRes;

            // LabelRes is 0 when the manifest label is a literal string, which is then read from
            // NonLocalizedLabel; otherwise the label resource is looked up.
            return stringId == 0 ? applicationInfo.NonLocalizedLabel.ToString() : context.GetString(stringId);
        }

        #region Location Listener callbacks

        public void OnLocationChanged(Android.Locations.Location location)
        {
            locationService.HandleNewLocation(location.Latitude, location.Longitude);
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }

        #endregion
    }
}

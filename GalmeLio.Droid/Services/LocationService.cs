/*
 * Cross-platform ILocationService for Android: it starts and stops the native foreground location
 * service by intent and turns the coordinates that service passes back into OnLocationChanged
 * events. When no activity is current, a start request is parked and replayed on the next Started
 * or Resumed activity event. isRunning pairs starts with stops so each is sent at most once per
 * cycle.
 */
using System;
using Android.Content;
using GalmeLio.Core.Services;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using GalmeLio.Droid.NativeServices;
using Plugin.CurrentActivity;
using Xamarin.Essentials;

namespace GalmeLio.Droid.Services
{
    public class LocationService : ILocationService
    {
        private bool isRunning = false;
        private Intent startServiceIntent;
        private Intent stopServiceIntent;

        private Android.App.Activity CurrentActivity => CrossCurrentActivity.Current.Activity;

        private Action request;

        public event LocationChangedEventHandler OnLocationChanged;

        public LocationService()
        {
            CrossCurrentActivity.Current.ActivityStateChanged += (sender, e) =>
            {
                switch (e.Event)
                {
                    case Plugin.CurrentActivity.ActivityEvent.Started:
                    case Plugin.CurrentActivity.ActivityEvent.Resumed:
                        // Only one deferred request is held; it runs once and is then cleared.
                        if (request != null)
                        {
                            request?.Invoke();
                            request = null;
                        }
                        break;
                }
            };
        }

        public void StartLocationUpdates()
        {
            if (CurrentActivity != null)
            {
                StartService();
            }
            else
            {
                request = StartService;
            }
        }

        public void StopLocationUpdates()
        {
            StopService();
        }

        private async void StartService()
        {
            var backgroundLocationPermissionStatus = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();
            var activeLocationPermissionStatus = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            // Either permission is enough: background (Always) or foreground-only (WhenInUse)
            // location.
            var hasPermission = backgroundLocationPermissionStatus == PermissionStatus.Granted || activeLocationPermissionStatus == PermissionStatus.Granted;

            // Without either permission nothing starts and isRunning stays false, so a later call
            // can try again.
            if (isRunning || !hasPermission)
            {
                return;
            }

            isRunning = true;
            startServiceIntent = new Intent(CurrentActivity, typeof(NativeServices.LocationService));
            // Constants.ActionStartService is the action the native service's OnStartCommand
            // checks for.
            startServiceIntent.SetAction(Constants.ActionStartService);
            CurrentActivity.StartService(startServiceIntent);
        }

        private void StopService()
        {
            if (!isRunning)
            {
                return;
            }

            isRunning = false;
            stopServiceIntent = new Intent(CurrentActivity, typeof(NativeServices.LocationService));
            stopServiceIntent.SetAction(Constants.ActionStopService);
            CurrentActivity.StopService(stopServiceIntent);
        }

        /// <summary>
        /// The native service calls this for every location; the pair is wrapped in a GeoPoint for
        /// subscribers.
        /// </summary>
        public void HandleNewLocation(double latitude, double longitude)
        {
            OnLocationChanged?.Invoke(new GeoPoint(latitude, longitude));
        }
    }
}

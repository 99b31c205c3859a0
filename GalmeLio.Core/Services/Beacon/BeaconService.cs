/*
 * Tracks the device location and queues it for sync on two minute-based timers, with only one
 * running at a time. The out-of-trip timer runs when there is no trip, and the on-trip timer runs
 * during one. Trip info switches between them; during a trip each location fix is also saved, and
 * each on-trip tick bundles the saved points into a route segment. Both request kinds are queued
 * as single-instance, non-required units, so a newer unit replaces an unsent one and failures are
 * dropped.
 */
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Models;
using GalmeLio.Core.Models.Beacon;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Settings;
using GalmeLio.Core.Settings.Base.Abstraction;
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Services.Base.Abstraction;
using System.Timers;
using Xamarin.Forms;
using GalmeLio.Core.Services.Base;
using GalmeLio.Core.Constants.Analytics;
using Microsoft.AppCenter.Analytics;

namespace GalmeLio.Core.Services.Beacon
{
    public class BeaconService : IBeaconService
    {
        private readonly ILocationService locationService;
        private readonly IStorage<GeoPoint> storage;
        private readonly IOnTripService onTripService;
        private readonly ISyncService syncService;
        private readonly IUserSettings userSettings;

        /// <summary>
        /// Set only by EnableBeaconAsync; DisableBeacon checks whether it is set.
        /// </summary>
        private IDisposable tripInfoSubscription;
        /// <summary>
        /// Trip id as text during a trip, null otherwise; it controls whether route points are
        /// saved.
        /// </summary>
        private string currentTrip;
        private Timer onTripTimer;
        private Timer outOfTripTimer;

        /// <summary>
        /// Intervals in minutes, read from user settings each time a timer is rebuilt.
        /// </summary>
        private int OnTripSendInterval = 1;
        private int OutOfTripSendInterval = 5;

        /// <summary>
        /// Both start at 0,0, so subscribers and location requests see that point until the first
        /// fix arrives.
        /// </summary>
        private BehaviorSubject<Point> currentLocationObservable = new BehaviorSubject<Point>(new Point(0, 0));
        private GeoPoint lastKnownLocation = new GeoPoint(0.0, 0.0);

        public BeaconService(ILocationService locationService, IStorage<GeoPoint> storage, IOnTripService onTripService, ISyncService syncService, IUserSettings userSettings )
        {
            this.locationService = locationService;
            locationService.OnLocationChanged += HandleNewLocation;
            this.storage = storage;
            this.onTripService = onTripService;
            this.syncService = syncService;
            this.userSettings = userSettings;

            InitOnTripTimer();
            InitOutOfTripTimer();

            // Changing either frequency setting rebuilds only the matching timer; these names must
            // match the settings properties exactly.
            userSettings.PropertyChanged += (s, e) =>
            {
                if(e.PropertyName == "VehiclePositionFrequency")
                {
                    InitOutOfTripTimer();
                }
                else if(e.PropertyName == "TripRoutePositionFrequency")
                {
                    InitOnTripTimer();
                }
            };
        }

        public async Task EnableBeaconAsync()
        {
            Analytics.TrackEvent(Events.BeaconStarted);
            outOfTripTimer.Start();
            locationService.StartLocationUpdates();
            // The subscription is set only after the trip observable is obtained, so a call to
            // DisableBeacon before this completes does nothing.
            IObservable<TransitInfo> infoObservable = await onTripService.GetCurrentTripInfoObservableAsync();
            tripInfoSubscription = infoObservable.Subscribe(HandleTripChanged);
        }

        public void DisableBeacon()
        {
            if(tripInfoSubscription != null)
            {
                outOfTripTimer.Stop();
                onTripTimer.Stop();
                locationService.StopLocationUpdates();
                tripInfoSubscription.Dispose();
                tripInfoSubscription = null;
            }
        }

        public IObservable<Point> GetCurrentLocationObservable()
        {
            return currentLocationObservable;
        }

        public Point GetLastLocation()
        {
            return new Point(lastKnownLocation.Latitude, lastKnownLocation.Longitude);
        }

        private void HandleNewLocation(GeoPoint location)
        {
            // The Point holds latitude as X and longitude as Y.
            var point = new Point(location.Latitude, location.Longitude);

            currentLocationObservable.OnNext(point);

            lastKnownLocation = location;

            if (currentTrip != null)
            {
                // Route points build up only during a trip, and saving them is not awaited.
                storage.AddSilentlyAsync(location);
            }
        }

        private void InitOnTripTimer()
        {
            OnTripSendInterval = Convert.ToInt32(userSettings.TripRoutePositionFrequency);
            // The old timer is detached and disposed, and the new one keeps its previous running
            // state, so a settings change never starts a stopped timer. Minutes become
            // milliseconds: 1 minute gives 60000.
            var running = onTripTimer?.Enabled == true;

            if (onTripTimer != null)
            {
                onTripTimer.Elapsed -= OnTripTimer_Elapsed;
                onTripTimer.Dispose();
            }

            onTripTimer = new Timer();

            onTripTimer.Interval = OnTripSendInterval * 1000 * 60;
            onTripTimer.Elapsed += OnTripTimer_Elapsed;
            onTripTimer.Enabled = running;
        }

        private void InitOutOfTripTimer()
        {
            OutOfTripSendInterval = Convert.ToInt32(userSettings.VehiclePositionFrequency);
            var running = outOfTripTimer?.Enabled == true;

            if (outOfTripTimer != null)
            {
                outOfTripTimer.Elapsed -= OutOfTripTimer_Elapsed;
                outOfTripTimer.Dispose();
            }

            outOfTripTimer = new Timer();

            // For example, 5 minutes gives 300000 ms.
            outOfTripTimer.Interval = OutOfTripSendInterval * 1000 * 60;
            outOfTripTimer.Elapsed += OutOfTripTimer_Elapsed;
            outOfTripTimer.Enabled = running;
        }

        private void HandleTripChanged(TransitInfo info)
        {
            // Leaving a trip switches to the out-of-trip timer and discards the saved route points
            // without waiting.
            if (info == null)
            {
                onTripTimer.Stop();
                outOfTripTimer.Start();
                currentTrip = null;
                storage.ResetStorageAsync().Forget();
            }
            else
            {
                // Entering a trip swaps the timers and records the trip id used for saving route
                // points.
                outOfTripTimer.Stop();
                onTripTimer.Start();
                currentTrip = info.TripId.ToString();
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread; both handlers only queue
        /// work.
        /// </summary>
        private void OnTripTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SendCurrentLocation();
            SendRoutePointsAsync().Forget();
        }

        private void OutOfTripTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SendCurrentLocation();
        }

        private async Task SendRoutePointsAsync()
        {
            IList<GeoPoint> points = await storage.GetAllAsync();

            // If storage is empty, nothing is queued. Otherwise all saved points go into one
            // segment, and storage is cleared after queuing.
            if (points.Any())
            {
                var data = new RouteSegmentRequest(currentTrip, points.ToList());
                
                await syncService.AddToQueueAsync(new SyncUnit { Data = data, Type = data.GetType(), IsSingleInstance = true, IsRequired = false });
                await storage.ResetStorageAsync();
            }
        }

        private void SendCurrentLocation()
        {
            // Sends the latest fix, not a fresh reading.
            var point = new CurrentLocationRequest(lastKnownLocation);
            
            //NOT AWAITABLE
             syncService.AddToQueueAsync(new SyncUnit { Data = point, Type = point.GetType(), IsSingleInstance = true, IsRequired = false });
        }
    }
}

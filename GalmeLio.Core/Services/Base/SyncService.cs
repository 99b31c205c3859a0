/*
 * Keeps a stored, ordered queue of sync units and works through it in one background task, passing
 * each unit to the handler registered for its Type. AddToQueueAsync stores a unit and starts the
 * task unless one is running; construction and a return of Internet access also start it. The task
 * keeps handling the front unit until that unit succeeds, is dropped or stops the task. Each
 * outcome is pushed to ExecutionStatus. Storage and the in-memory list change together, so a
 * reload restores the same queue in Index order.
 */
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Models;
using GalmeLio.Core.Models.Beacon;
using GalmeLio.Core.Models.ShiftEnd;
using GalmeLio.Core.Models.Sync;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Services.Base.Abstraction;
using GalmeLio.Core.Services.Handlers;
using GalmeLio.Core.Settings.Base.Abstraction;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GalmeLio.Core.Services.Base
{
    public class SyncService : ISyncService
    {
        public ISyncErrorHandler ErrorHandler { get; private set; }

        /// <summary>
        /// Backed by a BehaviorSubject that starts at Empty, so each new subscriber gets the latest
        /// status at once.
        /// </summary>
        public IObservable<Status> ExecutionStatus => _executionStatusSubject.AsObservable();
        public Task<Status> SynchronizationTask => _syncTask;

        /// <summary>
        /// Null means no required unit has failed since the last success; true or false is
        /// ErrorHandler's last answer and decides the final status.
        /// </summary>
        public bool? isErrorHandled = null;

        public enum Status
        {
            Running,
            ConnectivityBlocked,
            Blocked,
            Empty
        }

        private BehaviorSubject<Status> _executionStatusSubject = new BehaviorSubject<Status>(Status.Empty);

        private Dictionary<Type, ISyncingUnitHandler> unitHandlers = new Dictionary<Type, ISyncingUnitHandler>();

        /// <summary>
        /// In-memory copy of the stored queue; the task always sends its first element next.
        /// </summary>
        private List<SyncUnit> syncUnits = new List<SyncUnit>();

        private Task<Status> _syncTask;

        private IStorage<SyncUnit> storage;

        private IDisposable retrySubscription = null;
        /// <summary>
        /// Expiration subscriptions keyed by unit Id; they are disposed when their unit succeeds,
        /// is dropped or the queue is cleared.
        /// </summary>
        private Dictionary<string, IDisposable> timeLimitedUnits = new Dictionary<string, IDisposable>();

        private int failedAttempts = 0;

        public SyncService(
            IStorage<SyncUnit> storage,
            StopStatusUnitHandler stopStatusUnitHandler,
            TripStatusUnitHandler tripStatusUnitHandler,
            BoardingUnitHandler boardingUnitHandler,
            CurrentLocationHandler currentLocationHandler,
            RoutePointsHandler routePointsHandler,
            ShiftEndRequestHandler shiftEndRequestHandler,
            ArriveToBaseRequestHandler arriveToBaseRequestHandler,
            ShiftStartRequestHandler shiftStartRequestHandler,
            ISyncErrorHandler errorHandler)
        {
            this.storage = storage;

            unitHandlers.Add(typeof(StopStatusRequest), stopStatusUnitHandler);
            unitHandlers.Add(typeof(TripStatusRequest), tripStatusUnitHandler);
            unitHandlers.Add(typeof(BoardingRequest), boardingUnitHandler);
            unitHandlers.Add(typeof(RouteSegmentRequest), routePointsHandler);
            unitHandlers.Add(typeof(CurrentLocationRequest), currentLocationHandler);
            unitHandlers.Add(typeof(ShiftEndRequest), shiftEndRequestHandler);
            unitHandlers.Add(typeof(ArriveToBaseRequest), arriveToBaseRequestHandler);
            unitHandlers.Add(typeof(ShiftStartRequest), shiftStartRequestHandler);

            ErrorHandler = errorHandler;

            // Loading the stored queue and starting the first run happen in the background; the
            // constructor does not wait for them.
            InitializeAsync().Forget();
        }

        public async Task AddToQueueAsync(SyncUnit syncUnit)
        {
            // The unit's Type must have a registered handler, otherwise the unit is rejected
            // before it is stored.
            if (syncUnit == null) throw new ArgumentNullException("syncUnit is null");
            if (!unitHandlers.ContainsKey(syncUnit.Type)) throw new KeyNotFoundException("Unsupported SyncUnit type");

            await HandleUnitAsync(syncUnit);

            StartSyncIfNotRunning();            
        }

        public void ForceStartSyncing()
        {
             StartSyncIfNotRunning(true);
        }

        private async Task HandleUnitAsync(SyncUnit syncUnit)
        {
            // Urgent units get Index 0, so they sort first on reload. Others take the last queued
            // Index plus one: a last Index of 4 gives 5, and an empty queue gives 1.
            syncUnit.Index = syncUnit.IsUrgent ? 0 : (syncUnits.LastOrDefault()?.Index ?? 0) + 1;

            // A single-instance unit replaces every queued unit of its type, in storage and in
            // memory, so only the newest one is sent.
            if (syncUnit.IsSingleInstance)
            {
                var duplicate = syncUnits.Where(su => su.Type == syncUnit.Type).ToList();

                if (duplicate.Any()) await storage.RemoveAsync(duplicate);

                syncUnits.RemoveAll(su => su.Type == syncUnit.Type);
            }

            await storage.AddEntityAsync(syncUnit);

            // Urgent units go to the front, so the task sends them on its next pass.
            if (syncUnit.IsUrgent) syncUnits.Insert(0, syncUnit);
            else syncUnits.Add(syncUnit);


            // Observable.Interval first fires once ExpirationTime has passed. The callback lets
            // the handler react if it implements ISyncTimeExpirationHandler, then disposes its own
            // subscription to stop further ticks. Dictionary.Add throws if the Id is already
            // tracked.
            if (syncUnit.ExpirationTime.HasValue)
            timeLimitedUnits.Add(syncUnit.Id, Observable.Interval((TimeSpan)syncUnit.ExpirationTime).Subscribe(async v =>
                    {
                        var handler = unitHandlers[syncUnit.Type];

                        if (handler is ISyncTimeExpirationHandler timeExpirationHandler) await timeExpirationHandler.HandleTimeExpirationAsync(syncUnit.Data);

                        timeLimitedUnits[syncUnit.Id].Dispose();
                    }));

        }

        private async Task InitializeAsync()
        {
            IList<SyncUnit> syncUnitsList = await storage.GetAllAsync();

            if (syncUnitsList != null) syncUnits.AddRange(syncUnitsList.OrderBy(su => su.Index));

            // Each return to Internet access tries to restart the task; the call does nothing
            // while a task is running.
            Connectivity.ConnectivityChanged += (s, e) =>
            {
                if (e.NetworkAccess == NetworkAccess.Internet) StartSyncIfNotRunning();
            };

            StartSyncIfNotRunning();
        }

        private async Task<Status> SynchronizeAsync()
        {
            // Each pass works on the front unit. A unit that is unsuccessful, or a required unit
            // that fails, stays at the front and is tried again on the next pass.
            while (syncUnits.Any())
            {
                SyncUnit syncUnit = syncUnits.First();

                AnnounceRunning(syncUnit.Type + " " + syncUnit.Index + " " + syncUnit.Data.Id);

                UnitSyncingStatus result = await unitHandlers[syncUnit.Type].HandleUnitAsync(syncUnit.Data);

                switch (result)
                {
                    // Success removes the unit, clears the error state and the counter, and
                    // cancels the unit's expiration callback.
                    case UnitSyncingStatus.Successful:
                        await storage.Remove(syncUnit);
                        syncUnits.Remove(syncUnit);
                        isErrorHandled = null;
                        failedAttempts = 0;
                        if (syncUnit.ExpirationTime != null && timeLimitedUnits.TryGetValue(syncUnit.Id, out IDisposable expirationSubscription)) expirationSubscription.Dispose();
                        break;

                    case UnitSyncingStatus.Unsuccessfully:
                        // With Internet, the same unit is tried again at once: counts 1 and 2
                        // loop, and the third attempt reaches 3 and stops the task. Without
                        // Internet the task stops at once without counting.
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet && ++failedAttempts < 3) break;

                        return AnnounceQueueConnectivityBlocked();

                    case UnitSyncingStatus.Failed:
                        if (syncUnit.IsRequired)
                        {
                            // A required unit asks ErrorHandler. True wipes the whole queue, its
                            // timers and storage; any other answer sends the unit's JSON to
                            // Crashes.
                            isErrorHandled = await ErrorHandler.HandleErrorAsync();
                            failedAttempts++;

                            if (isErrorHandled == true)
                            {
                                syncUnits.Clear();
                                timeLimitedUnits.Values.ToList().ForEach(sub => sub.Dispose());
                                await storage.ResetStorageAsync();
                            }
                            else Crashes.TrackError(new InvalidOperationException("SyncService"), new Dictionary<string, string>() { { "data", JsonConvert.SerializeObject(syncUnit) } });

                            // Three counted failures end the run as Blocked and reset the counter.
                            if (failedAttempts >= 3)
                            {
                                failedAttempts = 0;
                                return AnnounceQueueBlocked();
                            }
                        }
                        else
                        {
                            // A non-required unit that fails is dropped from memory, from the
                            // timers and from storage.
                            syncUnits.Remove(syncUnit);
                            if (timeLimitedUnits.TryGetValue(syncUnit.Id, out IDisposable droppedSubscription)) droppedSubscription.Dispose();
                            timeLimitedUnits.Remove(syncUnit.Id);
                            await storage.Remove(syncUnit);
                        }

                        break;
                }
            }

            // Once the queue is empty, null or true reports Empty and false reports Blocked.
            return isErrorHandled != false ? AnnounceQueueJobsCompleted() : AnnounceQueueBlocked();
        }

        private void StartSyncIfNotRunning(bool isForceRun = false)
        {
            // Forcing only skips the retrySubscription check; no new task starts while the current
            // one is unfinished, and each new task resets the counter.
            if (isForceRun || retrySubscription == null) if (_syncTask == null || _syncTask.Status == TaskStatus.Canceled || _syncTask.Status == TaskStatus.RanToCompletion || _syncTask.Status == TaskStatus.Faulted)
                {
                    _syncTask = SynchronizeAsync();
                    failedAttempts = 0;
                }
        }

        /// <summary>
        /// Each Announce method pushes its status to ExecutionStatus and returns it, so the task
        /// returns the same value it publishes.
        /// </summary>
        private Status AnnounceQueueConnectivityBlocked()
        {
            _executionStatusSubject.OnNext(Status.ConnectivityBlocked);
            return Status.ConnectivityBlocked;
        }

        private Status AnnounceQueueBlocked()
        {
            _executionStatusSubject.OnNext(Status.Blocked);
            return Status.Blocked;
        }

        private Status AnnounceQueueJobsCompleted()
        {
            _executionStatusSubject.OnNext(Status.Empty);
            return Status.Empty;
        }

        private Status AnnounceRunning(string str)
        {
            _executionStatusSubject.OnNext(Status.Running);
            return Status.Running;
        }
    }
}

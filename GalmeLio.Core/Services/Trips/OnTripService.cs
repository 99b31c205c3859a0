/*
 * Tracks a driver's progress through an active trip, one stop at a time, and reports stop, trip
 * and boarding events. The current stop state is kept in one TransitInfo object that is cached in
 * a field and mirrored to storage, with trip details and trip models in two other stores.
 * StartTripAsync or GetCurrentStopInfoAsync must run first to set that cached state, because the
 * arrival, departure, boarding and completion methods read it without a null check. Status changes
 * are either sent straight to the network service or queued on the sync service. Observers get the
 * current state from storage merged with a subject that CloseTrip uses to push null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using GalmeLio.Core.Constants;
using GalmeLio.Core.Models;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network.Trips.Abstraction;
using GalmeLio.Core.Services.Base;
using GalmeLio.Core.Services.Base.Abstraction;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings;
using GalmeLio.Core.Settings.Base.Abstraction;
using GalmeLio.Core.Resources;
using MvvmCross;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalmeLio.Core.Services.Trips
{
    using Localization = GalmeLio.Core.Resources.Localization;
    public class OnTripService : IOnTripService
    {
        private readonly IStorage<TransitInfo> transitInfoStorage;
        private readonly IStorage<TripDetails> detailsStorage;
        private readonly IStorage<TripModel> tripsStorage;
        private readonly IOnTripNetworkService networkService;
        private readonly ISyncService syncService;
        private readonly IUserSettings userSettings;
        /// <summary>
        /// Emits only from CloseTrip, which pushes null; it is merged with the storage observable
        /// in GetCurrentTripInfoObservableAsync.
        /// </summary>
        private readonly Subject<TransitInfo> transitInfoSubject = new Subject<TransitInfo>();
        private Task initTask;
        /// <summary>
        /// Cached state for the current stop, shared by every method below; it is null until
        /// StartTripAsync or GetCurrentStopInfoAsync sets it, and after CloseTrip.
        /// </summary>
        private TransitInfo transitInfo;
        /// <summary>
        /// Holds the one-minute polling started by ReportIssue; CompleteTripAsync and ReportIssue
        /// dispose it.
        /// </summary>
        private IDisposable operatorSubscription;

        public OnTripService(IStorage<TransitInfo> transitInfoStorage,
            IStorage<TripDetails> detailsStorage,
            IStorage<TripModel> tripsStorage,
            IOnTripNetworkService networkService,
            ISyncService syncService,
            IUserSettings userSettings)
        {
            this.transitInfoStorage = transitInfoStorage;
            this.detailsStorage = detailsStorage;
            this.tripsStorage = tripsStorage;
            this.networkService = networkService;
            this.syncService = syncService;
            this.userSettings = userSettings;
        }

        public async Task ReportArrivalAsync()
        {
            // Looks up the stop by StopNumber rather than by reference, because the details object
            // read here is separate from the cached transitInfo.
            var tripDetails = await detailsStorage.GetById(transitInfo.Id);
            var currentStop = tripDetails.Stops.FirstOrDefault(s => s.Value.StopNumber == transitInfo.Stop.StopNumber).Value;
            currentStop.StopStatus = StopCompletionStatus.Arrived;
            currentStop.ActualArrivalTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            transitInfo.IsArrived = true;

            // The wait window starts at the later of actual and assumed arrival. For example, with
            // assumed 10:00, actual 10:05 and StopWaitingTime 3, departure is allowed from 10:08;
            // arriving early at 9:55 gives 10:03.
            transitInfo.AllowableDepartureTime = DateTimeOffset.FromUnixTimeMilliseconds(currentStop.ActualArrivalTime > currentStop.AssumedArrivalTime 
                ? currentStop.ActualArrivalTime
                : currentStop.AssumedArrivalTime).AddMinutes(userSettings.StopWaitingTime);
            await transitInfoStorage.Update(transitInfo, false);
            await detailsStorage.Update(tripDetails, false);

            var data = new StopStatusRequest
            {
                TripId = transitInfo.TripId.ToString(),
                StopId = transitInfo.Stop.StopId.ToString(),
                Status = new StopStatus
                {
                    Status = StopCompletionStatus.Arrived,
                    StopStatusUpdateTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
                }
            };

            // The arrival is only queued, not sent now; the queued unit carries a three-minute
            // ExpirationTime, which departure and completion units don't set.
            await syncService.AddToQueueAsync(new SyncUnit
            {
                Data = data,
                Type = data.GetType(),
                ExpirationTime = TimeSpan.FromMinutes(3)
            });
        }

        public async Task<IResult<object, ErrorServiceResponse>> ReportDepartureAsync(bool executeOnline = true)
        {
            // While a completion is waiting to sync, departure is ignored and the caller gets null
            // rather than a result object.
            if (transitInfo.IsSyncing)
                return null;

            if (executeOnline)
            {
                // Online departure waits for the current synchronization and goes ahead only when
                // it finishes with Status.Empty; any other outcome is reported as no connection.
                var awaitResult = await syncService.SynchronizationTask;

                if (awaitResult != SyncService.Status.Empty)
                    return Result<object, ErrorServiceResponse>.NoConnection();
            }

            var data = new StopStatusRequest
            {
                TripId = transitInfo.TripId.ToString(),
                StopId = transitInfo.Stop.StopId.ToString(),
                Status = new StopStatus
                {
                    Status = StopCompletionStatus.Departed,
                    StopStatusUpdateTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
                }
            };

            var tripDetails = await detailsStorage.GetById(transitInfo.Id);

            // Every booking at this stop that isn't Boarded is set to NoShow, both in the cached
            // list and in the matching stored trip detail booking. A booking missing from the
            // details is changed only in the cache.
            transitInfo.Bookings.ToList().ForEach(t =>  
            {
                if (t.BookingStatus != BookingStatus.Boarded) // Anyway keep boarded.
                {
                    t.BookingStatus = BookingStatus.NoShow;

                    var detailsStoredTransitInfoBooking =
                        tripDetails.Bookings.FirstOrDefault(k => k.BookingId == t.BookingId);

                    if (detailsStoredTransitInfoBooking != null) detailsStoredTransitInfoBooking.BookingStatus = BookingStatus.NoShow;
                }
            });

            await detailsStorage.Update(tripDetails, false);

            IResult<object, ErrorNetworkResponse> departureResponse = null;
            IResult<TripStops, ErrorNetworkResponse> updatedTripStopsResponse = null;
            // One counter limits both retry loops. The outer loop retries the departure call only
            // while it returns NoConnection, the device reports internet access and attempts
            // remain, so there are at most 4 calls. Success resets the counter to 4 for the inner
            // loop that refreshes the trip stops, so after that success the outer condition is
            // false and the loop ends.
            var attemptsCount = 4;

            if (executeOnline)
            {
                do
                {
                    attemptsCount--;

                    departureResponse = await networkService.SetStatusForStop(data);

                    if (departureResponse.IsSuccessful)
                    {
                        attemptsCount = 4;

                        do
                        {
                            attemptsCount--;
                            updatedTripStopsResponse = await networkService.GetTripStopsAsync(transitInfo.TripId.ToString());

                            if (updatedTripStopsResponse.IsSuccessful)
                            {
                                // Replaces the local stops with the server's list, rebuilt in
                                // StopNumber order, and saves it before any later step reads it.
                                tripDetails.Stops = updatedTripStopsResponse.Data.Stops.OrderBy(s => s.Value.StopNumber)
                                    .ToDictionary(d => d.Key, d => d.Value);

                                await detailsStorage.Update(tripDetails, false);
                            }
                        } while (updatedTripStopsResponse.Status == NetworkReponseStatus.NoConnection &&
                                 Connectivity.NetworkAccess == NetworkAccess.Internet &&
                                 attemptsCount > 0);
                    }
                } while (departureResponse.Status == NetworkReponseStatus.NoConnection &&
                         Connectivity.NetworkAccess == NetworkAccess.Internet &&
                         attemptsCount > 0);
            }
            else
            {
                // Offline departure is queued without an expiration, and no stops refresh is made.
                await syncService.AddToQueueAsync(new SyncUnit
                {
                    Data = data,
                    Type = data.GetType()
                });
            }

            // Since && binds tighter than ||, this branch runs when both online calls succeeded,
            // or whenever executeOnline is false.
            if ((departureResponse?.IsSuccessful ?? false) && (updatedTripStopsResponse?.IsSuccessful ?? false) ||
                !executeOnline)
            {
                if (tripDetails.TripType == TripType.G2D)
                {
                    // For G2D trips, removes every stop whose booking isn't Boarded; stops are
                    // matched to bookings by BookingId.
                    tripDetails
                        .Bookings
                        .Where(b => b.BookingStatus != BookingStatus.Boarded)
                        .Join(tripDetails.Stops, b => b.BookingId, s => s.Value.BookingId, (b, s) => s.Key)
                        .ToList()
                        .ForEach(k => tripDetails.Stops.Remove(k));

                    var index = 0;
                    // Renumbers the remaining stops from zero in their old order. For example,
                    // stops 0 to 3 with stop 1 removed become 0, 1 and 2.
                    tripDetails.Stops.Values.OrderBy(s => s.StopNumber).ToList().ForEach(s => s.StopNumber = index++);

                    await detailsStorage.Update(tripDetails, false);

                    // Re-reads the current stop by StopId so that the cached stop and count carry
                    // the new numbering. This lookup assumes the current stop was not among the
                    // removed ones.
                    transitInfo.Stop = tripDetails.Stops.FirstOrDefault(s => s.Value.StopId == transitInfo.Stop.StopId).Value;
                    transitInfo.StopsCount = tripDetails.Stops.Count;

                    await transitInfoStorage.Update(transitInfo, false);
                }

                // Advances only when this is not the last index (Count - 1); at the last stop the
                // state is left as it is and the trip is finished through CompleteTripAsync.
                if (transitInfo.StopNumber != tripDetails.Stops.Count - 1)
                {
                    tripDetails.Stops.FirstOrDefault(s => s.Value.StopNumber ==
                                                          transitInfo.Stop.StopNumber).Value.StopStatus = StopCompletionStatus.Departed;

                    await detailsStorage.Update(tripDetails, false);

                    // First throws if no stop has a higher number, so the check above must hold.
                    var nextStop = tripDetails.Stops.First(s => s.Value.StopNumber >
                                                                transitInfo.Stop.StopNumber);

                    var booking = tripDetails.Bookings.FirstOrDefault(b => b.BookingId == nextStop.Value.BookingId);

                    transitInfo.IsArrived = false;
                    transitInfo.Stop = nextStop.Value;
                    // The next stop's own booking becomes the only active booking; when the stop
                    // has no matching booking, all trip bookings stay active.
                    transitInfo.Bookings = booking == null ? tripDetails.Bookings : new List<Booking> { booking };

                    await transitInfoStorage.Update(transitInfo, false);
                }

                return Result<object, ErrorServiceResponse>.Success(null);
            }

            // A failed stops refresh is checked before the departure result and is logged as an
            // analytics event.
            if (updatedTripStopsResponse?.Status == NetworkReponseStatus.NoConnection)
            {
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Constants.Analytics.Events.RefreshData_OF);
                return Result<object, ErrorServiceResponse>.NoConnection();
            }

            // The error message comes from whichever call failed: the stops refresh if the
            // departure itself succeeded, or else the departure.
            return departureResponse.Status == NetworkReponseStatus.NoConnection ? Result<object, ErrorServiceResponse>.NoConnection() :
                Result<object, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse
                {
                    ErrorMessage = departureResponse.IsSuccessful ? updatedTripStopsResponse.ErrorData.Message : departureResponse.ErrorData.Message
                });
        }

        public async Task<IResult<object, ErrorServiceResponse>> StartTripAsync(string tripId)
        {
            // The actual departure time is stored locally before the server is asked, so it stays
            // saved even if the request below fails.
            var activeTrip = await tripsStorage.GetById(tripId);
            activeTrip.ActualDepartureTime = DateTimeOffset.UtcNow;
            await tripsStorage.Update(activeTrip, false);

            // Waits for the first location the beacon service emits and sends its X as latitude
            // and its Y as longitude.
            var tripLocation = await Mvx.IoCProvider.Resolve<IBeaconService>().GetCurrentLocationObservable()
                .FirstAsync();

            var data = new TripStatusRequest
            {
                TripId = tripId,
                Status = new TripStatusUpdate
                {
                    Status = TripCompletionStatus.InProcess,
                    TripStatusUpdateTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    PointLatitude = tripLocation.X,
                    PointLongitude = tripLocation.Y
                }
            };

            var tripStatusResult = await networkService.SetStatusForTrip(data);

            if (!tripStatusResult.IsSuccessful)
            {
                // Unauthorized is reported to the caller the same way as no connection; other
                // failures give Failed with no payload.
                if (tripStatusResult.Status == NetworkReponseStatus.NoConnection ||
                    tripStatusResult.Status == NetworkReponseStatus.Unauthorized)
                    return Result<object, ErrorServiceResponse>.NoConnection();

                return Result<object, ErrorServiceResponse>.Failed(null);
            }

            var details = await detailsStorage.GetById(tripId);
            // The stop with the lowest StopNumber becomes the current stop, and First throws when
            // the trip has no stops.
            var firstStop = details.Stops.OrderBy(td => td.Value.StopNumber).First();

            // D2G trips start with only the first stop's booking active, and First throws if that
            // booking is absent; other trip types start with every booking.
            if (details.TripType == TripType.D2G)
            {
                transitInfo = new TransitInfo(tripId)
                {
                    StopsCount = details.Stops.Count,
                    Stop = firstStop.Value,
                    Bookings = new List<Booking> { details.Bookings.First(b => b.BookingId == firstStop.Value.BookingId) }
                };
            }
            else
            {
                transitInfo = new TransitInfo(tripId)
                {
                    StopsCount = details.Stops.Count,
                    Stop = firstStop.Value,
                    Bookings = details.Bookings
                };
            }
            
            await transitInfoStorage.Update(transitInfo, false);

            return Result<object, ErrorServiceResponse>.Success(null);
        }

        public async Task<TransitInfo> GetCurrentStopInfoAsync()
        {
            // Prefers the persisted state. Only when none is stored is it rebuilt from the trip
            // details marked InProcess.
            transitInfo = (await transitInfoStorage.GetAllAsync())?.FirstOrDefault();
            
            if (transitInfo == null)
            {
                var activeTrip = (await detailsStorage.GetAllAsync())?.FirstOrDefault(t =>
                    t.TripStatus == TripCompletionStatus.InProcess);

                if (activeTrip != null)
                {
                    // The current stop is the highest-numbered stop whose status isn't New. If
                    // every stop is New, the first dictionary entry is used.
                    var activeStop = activeTrip.Stops.OrderByDescending(s => s.Value.StopNumber)
                        .FirstOrDefault(s => s.Value.StopStatus != StopCompletionStatus.New).Value;

                    if (activeStop == null)
                    {
                        activeStop = activeTrip.Stops.First().Value;
                    }
                    
                    // A departed stop means the driver is heading to the next stop. For example,
                    // with stops 0 and 1 Departed and 2 and 3 New, stop 1 is found and stop 2
                    // becomes current with IsArrived false. When the departed stop is the last
                    // one, it is treated as Arrived instead, so the trip can be completed.
                    if (activeStop.StopStatus == StopCompletionStatus.Departed)
                    {
                        if (activeStop.StopNumber == activeTrip.Stops.Count - 1)
                            activeStop.StopStatus = StopCompletionStatus.Arrived;
                        else
                            activeStop = activeTrip.Stops.First(s => s.Value.StopNumber == activeStop.StopNumber + 1).Value;
                    }

                    transitInfo = new TransitInfo(activeTrip.Id)
                    {
                        Stop = activeStop,
                        StopsCount = activeTrip.Stops.Count,
                        IsArrived = activeStop.StopStatus == StopCompletionStatus.Arrived,
                        Bookings = activeStop.BookingId == null ? activeTrip.Bookings :
                        new List<Booking>
                        {
                            activeTrip.Bookings.First(b => b.BookingId == activeStop.BookingId)
                        },
                        AllowableDepartureTime = DateTimeOffset.FromUnixTimeMilliseconds(activeStop.ActualArrivalTime > activeStop.AssumedArrivalTime
                                ? activeStop.ActualArrivalTime
                                : activeStop.AssumedArrivalTime).AddMinutes(userSettings.StopWaitingTime)
                    };

                    await transitInfoStorage.Update(transitInfo, false);
                }
            }

            return transitInfo;
        }

        public async Task<IResult<object, ErrorServiceResponse>> CompleteTripAsync()
        {
            // A second completion request while syncing only forces the sync service to start, and
            // returns null.
            if (transitInfo.IsSyncing)
            {
                syncService.ForceStartSyncing();

                return null;
            }
                
            // Marks the trip Past and its details Completed in local storage before the completion
            // status is queued.
            var activeTrip = await tripsStorage.GetById(transitInfo.TripId.ToString());
            activeTrip.ActualArrivalTime = DateTimeOffset.UtcNow;
            activeTrip.Status = TripStatus.Past;
            await tripsStorage.Update(activeTrip, false);

            var tripDetails = await detailsStorage.GetById(transitInfo.TripId.ToString());
            tripDetails.TripStatus = TripCompletionStatus.Completed;
            await detailsStorage.Update(tripDetails, false);

            var tripLocation = await Mvx.IoCProvider.Resolve<IBeaconService>().GetCurrentLocationObservable()
                .FirstAsync();

            var data = new TripStatusRequest
            {
                TripId = transitInfo.TripId.ToString(),
                Status = new TripStatusUpdate
                {
                    Status = TripCompletionStatus.Completed,
                    TripStatusUpdateTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    PointLatitude = tripLocation.X,
                    PointLongitude = tripLocation.Y
                }
            };

            await syncService.AddToQueueAsync(new SyncUnit
            {
                Data = data,
                Type = data.GetType()
            });

            // Setting IsSyncing makes later departure and completion calls return early until
            // CloseTrip clears the state.
            transitInfo.IsSyncing = true;
            await transitInfoStorage.Update(transitInfo, false);
            
            operatorSubscription?.Dispose();

            // Completion always returns null, not a result object.
            return null;
        }

        public async Task<bool> CloseTrip()
        {
            transitInfo = null;
            await transitInfoStorage.ResetStorageAsync();

            // Pushing null tells subscribers of GetCurrentTripInfoObservableAsync that no trip is
            // active.
            transitInfoSubject.OnNext(null);

            return true;
        }

        public async Task<IResult<object, ErrorServiceResponse>> BoardPassengers(string tripId, string ticket)
        {
            string bookingId = null;
            Booking booking = null;
            var tripDetails = await detailsStorage.GetById(tripId);

            // Prefixed tickets carry the booking id as the segment after the first underscore:
            // "d2gB_123" gives "123". An all-digit ticket is treated as a boarding code instead.
            // An empty ticket also passes All(char.IsDigit), and a null ticket throws.
            if (ticket.StartsWith("d2gB_", StringComparison.InvariantCulture) ||
                ticket.StartsWith("g2dB_", StringComparison.InvariantCulture)) bookingId = ticket.Split('_')[1];
            else if (ticket.All(char.IsDigit))
            {
                // Boarding codes are matched only against the bookings active at the current stop,
                // not against every booking of the trip.
                booking = transitInfo.Bookings.FirstOrDefault(t => t.BoardingCode == ticket);

                if (booking == null)
                    return new Result<object, ErrorServiceResponse>
                        (null, NetworkReponseStatus.BadRequest, 
                        new ErrorServiceResponse { ErrorMessage = Localization.BookingNotFound});

                bookingId = booking.BookingId.ToString();
            }
            else
            {
                return new Result<object, ErrorServiceResponse>
                    (null, NetworkReponseStatus.BadRequest,
                        new ErrorServiceResponse { ErrorMessage = Localization.WrongFormat});
            }

            // The prefixed-ticket path also searches only the current stop's bookings, so a
            // booking id from another stop is rejected as not found.
            if (booking == null) booking = transitInfo.Bookings.FirstOrDefault(b => b.BookingId.ToString() == bookingId);
            if (booking == null) 
                return new Result<object, ErrorServiceResponse>
                    (null, NetworkReponseStatus.BadRequest,
                        new ErrorServiceResponse { ErrorMessage = Localization.BoardingIdNotFound});
            if (booking.BookingStatus == BookingStatus.Boarded) 
                return new Result<object, ErrorServiceResponse>
                    (null, NetworkReponseStatus.BadRequest,
                        new ErrorServiceResponse { ErrorMessage = Localization.AlreadyBoarded});
            
            var data = new BoardingRequest
            {
                TripId = tripId,
                BookingId = bookingId
            };

            // The boarding request is queued first; then the booking is marked Boarded in the
            // cache and in the stored details. First at 450 throws if the details lack that
            // booking.
            await syncService.AddToQueueAsync(new SyncUnit
            {
                Data = data,
                Type = data.GetType()
            });

            transitInfo.Bookings.First(b => b.BookingId.ToString() == bookingId).BookingStatus =
                BookingStatus.Boarded;

            await transitInfoStorage.Update(transitInfo, false);

            tripDetails.Bookings.First(b => b.BookingId.ToString() == bookingId).BookingStatus =
                BookingStatus.Boarded;

            await detailsStorage.Update(tripDetails, false);

            return Result<object, ErrorServiceResponse>.Success(null);
        }

        public async Task<bool> ReportIssue(string message)
        {
            var emergency = new ReportIssueRequest
            {
                EmergencyAlert = new EmergencyAlert
                {
                    Notice = message
                }
            }; 
            
            // The issue report is sent directly, not through the sync queue, so it fails at once
            // without a connection.
            var result = await networkService.ReportIssue(emergency);

            if (result.IsSuccessful)
            {
                // Any earlier poll is disposed first, so at most one runs. Each minute it calls
                // the sync error handler and stops polling once the handler returns true.
                operatorSubscription?.Dispose();
                operatorSubscription = Observable.Interval(TimeSpan.FromMinutes(1)).Subscribe(
                    async t =>
                    {
                        if (await syncService.ErrorHandler.HandleErrorAsync())
                            operatorSubscription?.Dispose();
                    });
            }

            return result.IsSuccessful;
        }
        
        public async Task<IObservable<TransitInfo>> GetCurrentTripInfoObservableAsync()
        {
            var items = await transitInfoStorage.GetAllObservableAsync();
            // Each storage emission is reduced to its first TransitInfo, or null when the emitted
            // collection is null or empty.
            var res = items.Select(t => t != null ? t.FirstOrDefault() : null);

            return transitInfoSubject.Merge(res);
        }
    }
}

/*
 * A WorkManager job that refreshes trips in the background only while a shuttle is assigned, and
 * returns Success whenever it returns.
 */
using Android.Content;
using AndroidX.Work;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using Microsoft.AppCenter.Crashes;
using MvvmCross;

namespace GalmeLio.Droid.Services
{
    public class BackgroundFetchWorker : Worker
    {
        public BackgroundFetchWorker(Context context, WorkerParameters workerParams)
            : base(context, workerParams) { }

        public override ListenableWorker.Result DoWork()
        {
            // DoWork is synchronous and runs off the UI thread, so the async calls are blocked on;
            // an exception from this check lies outside the try.
            var isShuttleAssigned = Mvx.IoCProvider.Resolve<IAuthService>().IsShuttleAssigned().Result;

            if (isShuttleAssigned)
            {
                try
                {
                    Mvx.IoCProvider.Resolve<ITripService>().FetchUpdatedTripsAsync().Wait();
                }
                catch (System.Exception exception)
                {
                    // Wait wraps failures in an AggregateException, which is reported to App
                    // Center and swallowed.
                    Crashes.TrackError(exception);
                }
            }

            return new ListenableWorker.Result.Success();
        }
    }
}

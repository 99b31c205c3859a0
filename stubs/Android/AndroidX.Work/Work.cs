// Stand-in for Xamarin.AndroidX.Work (AndroidX.Work): WorkManager keeps the enqueued periodic work and
// runs its workers, each made with (Context, WorkerParameters), when the host says so.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.StandIn;

namespace AndroidX.Work;

public sealed class WorkerParameters : Java.Lang.Object { }

public abstract class ListenableWorker : Java.Lang.Object
{
    public abstract class Result : Java.Lang.Object
    {
        public class Success : Result { }
    }
}

public abstract class Worker : ListenableWorker
{
    protected Worker(Context context, WorkerParameters workerParams) { }

    public abstract Result DoWork();
}

public enum ExistingPeriodicWorkPolicy { Keep, Replace }

public sealed class PeriodicWorkRequest : Java.Lang.Object
{
    public Type WorkerType { get; private set; }

    public sealed class Builder
    {
        Type type;
        /// <summary>
        /// The repeat interval is ignored in this stub; WorkManager runs the work again after each
        /// interval.
        /// </summary>
        public static Builder From<T>(TimeSpan repeatInterval) where T : ListenableWorker => new Builder { type = typeof(T) };
        public PeriodicWorkRequest Build() => new PeriodicWorkRequest { WorkerType = type };
    }
}

public class WorkManager : Java.Lang.Object
{
    static readonly Dictionary<string, PeriodicWorkRequest> queue = new Dictionary<string, PeriodicWorkRequest>();

    public static WorkManager GetInstance(Context context) => new WorkManager();

    public void EnqueueUniquePeriodicWork(string uniqueWorkName, ExistingPeriodicWorkPolicy policy, PeriodicWorkRequest request)
    {
        lock (queue)
            if (policy == ExistingPeriodicWorkPolicy.Replace || !queue.ContainsKey(uniqueWorkName)) queue[uniqueWorkName] = request;
    }

    /// <summary>The host's "work": each enqueued worker runs on a background thread; says how each ended.</summary>
    public static List<string> RunEnqueued()
    {
        List<PeriodicWorkRequest> due;
        lock (queue) due = queue.Values.ToList();
        return due.Select(request =>
        {
            var run = Task.Run(() => ((Worker)Activator.CreateInstance(request.WorkerType, Android.App.Application.Context, new WorkerParameters())).DoWork());
            while (!run.IsCompleted) AndroidDevice.RunUntilIdle(200);
            return $"{request.WorkerType.Name}: {(run.IsFaulted ? run.Exception.InnerException.Message : run.Result.GetType().Name)}";
        }).ToList();
    }
}

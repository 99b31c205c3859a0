// Stand-in for Xamarin.AndroidX.Work (AndroidX.Work): WorkManager keeps the enqueued requests and runs
// their workers, each made with (Context, WorkerParameters), when the host says so.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.StandIn;

namespace AndroidX.Work
{
    public sealed class WorkerParameters : Java.Lang.Object
    {
        public Guid Id { get; } = Guid.NewGuid();
    }

    public abstract class ListenableWorker : Java.Lang.Object
    {
        protected ListenableWorker(Context context, WorkerParameters workerParams) { ApplicationContext = context; }

        public Context ApplicationContext { get; }

        public abstract class Result : Java.Lang.Object
        {
            public class Success : Result { }
            public class Failure : Result { }
            public class Retry : Result { }
        }
    }

    public abstract class Worker : ListenableWorker
    {
        protected Worker(Context context, WorkerParameters workerParams) : base(context, workerParams) { }

        public abstract Result DoWork();
    }

    public enum ExistingPeriodicWorkPolicy { Keep, Replace }

    public abstract class WorkRequest : Java.Lang.Object
    {
        public Type WorkerType { get; protected set; }
    }

    public sealed class OneTimeWorkRequest : WorkRequest
    {
        public sealed class Builder
        {
            public static Builder From<T>() where T : ListenableWorker => new Builder { type = typeof(T) };
            Type type;
            public OneTimeWorkRequest Build() => new OneTimeWorkRequest { WorkerType = type };
        }
    }

    public sealed class PeriodicWorkRequest : WorkRequest
    {
        public TimeSpan Interval { get; private set; }

        public sealed class Builder
        {
            public static Builder From<T>(TimeSpan repeatInterval) where T : ListenableWorker => new Builder { type = typeof(T), interval = repeatInterval };
            Type type;
            TimeSpan interval;
            public PeriodicWorkRequest Build() => new PeriodicWorkRequest { WorkerType = type, Interval = interval };
        }
    }

    public class WorkManager : Java.Lang.Object
    {
        static readonly WorkManager device = new WorkManager();
        readonly List<(string Name, WorkRequest Request)> queue = new List<(string, WorkRequest)>();

        public static WorkManager GetInstance(Context context) => device;

        public void Enqueue(WorkRequest request) { lock (queue) queue.Add((null, request)); }

        public void EnqueueUniquePeriodicWork(string uniqueWorkName, ExistingPeriodicWorkPolicy policy, PeriodicWorkRequest request)
        {
            lock (queue)
            {
                var index = queue.FindIndex(w => w.Name == uniqueWorkName);
                if (index < 0) queue.Add((uniqueWorkName, request));
                else if (policy == ExistingPeriodicWorkPolicy.Replace) queue[index] = (uniqueWorkName, request);
            }
        }

        /// <summary>The host's "work": each enqueued request's worker runs on a background thread (one-time
        /// requests leave the queue); says which ran with what result.</summary>
        public static List<string> RunEnqueued()
        {
            List<WorkRequest> due;
            lock (device.queue)
            {
                due = device.queue.Select(w => w.Request).ToList();
                device.queue.RemoveAll(w => w.Request is OneTimeWorkRequest);
            }
            return due.Select(request =>
            {
                var run = Task.Run(() =>
                {
                    var worker = (Worker)Activator.CreateInstance(request.WorkerType, Android.App.Application.Context, new WorkerParameters());
                    return worker.DoWork();
                });
                while (!run.IsCompleted) AndroidDevice.RunUntilIdle(200);
                return $"{request.WorkerType.Name}: {(run.IsFaulted ? run.Exception.InnerException.Message : run.Result.GetType().Name)}";
            }).ToList();
        }
    }
}

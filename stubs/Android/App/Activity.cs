// Stand-in for Mono.Android's Android.App: Application, Activity and Service with their lifecycles
// (run by the stand-in device), the [Activity]/[Service] attributes, PendingIntent.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Plugin.CurrentActivity;

namespace Android.App;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ActivityAttribute : Attribute
{
    public string Label { get; set; }
    public bool MainLauncher { get; set; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ServiceAttribute : Attribute { }

public class Application : ContextWrapper
{
    /// <summary>The application's context.</summary>
    public static Context Context { get; } = new Application();
}

public class Activity : ContextWrapper
{
    static readonly List<Activity> stack = new List<Activity>();

    /// <summary>Told to Plugin.CurrentActivity (the stand-in's lifecycle callbacks).</summary>
    internal static event Action<Activity, ActivityEvent> StateChanged;

    /// <summary>The activity in the foreground, null when the app is closed.</summary>
    public static Activity Foreground => stack.LastOrDefault();

    /// <summary>Starts an activity of this app: created, started, resumed; the one before it is stopped.</summary>
    public static Activity Launch(Type type, Intent intent = null)
    {
        var previous = Foreground;
        previous?.OnPause();
        var activity = (Activity)Activator.CreateInstance(type);
        activity.Intent = intent ?? new Intent(Application.Context, type);
        stack.Add(activity);
        activity.OnCreate(null);
        activity.OnStart();
        activity.OnResume();
        previous?.OnStop();
        return activity;
    }

    public Intent Intent { get; set; }
    public bool IsFinishing { get; private set; }
    public override Context ApplicationContext => Application.Context;

    public void RunOnUiThread(Action action)
    {
        if (AndroidDevice.IsUiThread) action();
        else AndroidDevice.Post(action);
    }

    public virtual void OnBackPressed() => Finish();

    public void Finish()
    {
        if (IsFinishing) return;
        IsFinishing = true;
        // Pause, stop and destroy all run inside this call, and the activity below restarts only
        // after them, whereas Android's finish() only asks and delivers these callbacks later,
        // resuming the one below before stopping this one.
        OnPause();
        OnStop();
        OnDestroy();
        stack.Remove(this);
        if (Foreground is Activity below) { below.OnStart(); below.OnResume(); }
    }

    protected virtual void OnCreate(Bundle savedInstanceState) => StateChanged?.Invoke(this, ActivityEvent.Created);
    protected virtual void OnStart() => StateChanged?.Invoke(this, ActivityEvent.Started);
    protected virtual void OnResume() => StateChanged?.Invoke(this, ActivityEvent.Resumed);
    protected virtual void OnPause() => StateChanged?.Invoke(this, ActivityEvent.Paused);
    protected virtual void OnStop() => StateChanged?.Invoke(this, ActivityEvent.Stopped);
    protected virtual void OnDestroy() => StateChanged?.Invoke(this, ActivityEvent.Destroyed);
}

public enum StartCommandResult { Sticky = 1, NotSticky = 2 }

[Flags]
public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

public abstract class Service : ContextWrapper
{
    static readonly Dictionary<Type, Service> running = new Dictionary<Type, Service>();
    int startId;

    /// <summary>Creates the service on its first start, then hands it the intent.</summary>
    internal static void Start(Intent intent)
    {
        if (!running.TryGetValue(intent.ComponentType, out var service))
        {
            running[intent.ComponentType] = service = (Service)Activator.CreateInstance(intent.ComponentType);
            service.OnCreate();
        }
        service.OnStartCommand(intent, 0, ++service.startId);
    }

    internal static void StopAll() => running.Keys.ToList().ForEach(type => Stop(type));

    internal static bool Stop(Type type)
    {
        if (!running.Remove(type, out var service)) return false;
        service.OnDestroy();
        return true;
    }

    public virtual void OnCreate() { }
    public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
    public abstract IBinder OnBind(Intent intent);
    public virtual void OnDestroy() { }

    public void StartForeground(int id, Notification notification) => NotificationManager.Device.Notify(id, notification);
    /// <summary>
    /// Does nothing in this stub, so the notification from StartForeground stays in
    /// NotificationManager.Device.Active even when removeNotification is true, while Android then
    /// removes it.
    /// </summary>
    public void StopForeground(bool removeNotification) { }
    public void StopSelf() => AndroidDevice.Post(() => Stop(GetType()));
}

[Flags]
public enum PendingIntentFlags { Immutable = 0x4000000, UpdateCurrent = 0x8000000 }

public class PendingIntent : Java.Lang.Object
{
    /// <summary>
    /// Ignores every argument, whereas Android's keeps the intent so it can be started later.
    /// </summary>
    public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent();
}

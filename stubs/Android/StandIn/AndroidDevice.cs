// Not in Mono.Android: the device that the Android stand-in plays for the host (stubs/android-host):
// the UI thread's message loop, the outside apps that were started, and the data the host feeds in.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Threading;

namespace Android.StandIn;

public static class AndroidDevice
{
    static UiThread ui;

    /// <summary>Package name, label and version name, as the app's manifest gives them (the host reads it).</summary>
    public static string PackageName { get; set; } = "com.briredex.galmelio";
    public static string Label { get; set; } = "GalmeLio";

    /// <summary>Intents that no app on the device handles but an outside one (navigator, market, settings...).</summary>
    public static List<string> OutsideApps { get; } = new List<string>();

    /// <summary>Runs once each time the UI thread has nothing left to do (the Forms platform renders there).</summary>
    public static event Action Frame;

    /// <summary>Makes the calling thread the UI thread: posts and awaited continuations of UI code come back to it.</summary>
    public static void BecomeUiThread()
    {
        Stubs.AppProcess.Begin();
        ui = new UiThread();
        SynchronizationContext.SetSynchronizationContext(ui);
        HttpInFlight.Watch();
    }

    public static bool IsUiThread => ui == null || ui.Thread == Thread.CurrentThread;

    public static void Post(Action action)
    {
        if (ui == null) action();
        else ui.Post(_ => action(), null);
    }

    /// <summary>The app's process ends (the host quits): its dialogs close, its activities finish and its services stop,
    /// so that a next launch starts anew.</summary>
    public static void EndProcess()
    {
        foreach (var dialog in App.AlertDialog.Showing) dialog.Dismiss();
        while (App.Activity.Foreground is App.Activity open) open.Finish();
        App.Service.StopAll();
    }

    /// <summary>Runs the UI thread's messages until none is left, no request is in flight, no work waits for the thread
    /// pool (a cold start may keep it short of threads) and nothing came for a
    /// short while (and at least minMs went by), at most maxMs; false when that time ran out.</summary>
    public static bool RunUntilIdle(int maxMs = 15000, int minMs = 0)
    {
        var clock = Stopwatch.StartNew();
        var quietSince = clock.ElapsedMilliseconds;
        while (clock.ElapsedMilliseconds < maxMs)
        {
            if (ui.Queue.TryTake(out var message, 10))
            {
                try { message(); }
                catch (Exception e) { Console.Error.WriteLine("[crash] " + e); }
                quietSince = clock.ElapsedMilliseconds;
                continue;
            }
            Frame?.Invoke();
            if (ui.Queue.Count > 0 || HttpInFlight.Count > 0 || ThreadPool.PendingWorkItemCount > 0)
                quietSince = clock.ElapsedMilliseconds;
            else if (clock.ElapsedMilliseconds - quietSince > 600 && clock.ElapsedMilliseconds >= minMs)
                return true;
        }
        return false;
    }

    sealed class UiThread : SynchronizationContext
    {
        public readonly Thread Thread = Thread.CurrentThread;
        public readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();

        public override void Post(SendOrPostCallback d, object state) => Queue.Add(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>Counts the HTTP requests on their way (through the runtime's HttpClient telemetry, told on the sending
    /// thread: a handler's first request sets the handler up on another thread before its diagnostics see it).</summary>
    sealed class HttpInFlight : EventListener
    {
        static int count;
        static HttpInFlight watcher;
        public static int Count => Volatile.Read(ref count);

        public static void Watch() => watcher ??= new HttpInFlight();

        protected override void OnEventSourceCreated(EventSource source)
        {
            if (source.Name == "System.Net.Http") EnableEvents(source, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            if (e.EventName == "RequestStart") Interlocked.Increment(ref count);
            else if (e.EventName == "RequestStop") Interlocked.Decrement(ref count);
        }
    }
}

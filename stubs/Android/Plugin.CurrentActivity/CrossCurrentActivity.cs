// Stand-in for Plugin.CurrentActivity: the activity in front, set and told through the activities'
// lifecycle once Init has been called.
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity;

public enum ActivityEvent { Created, Resumed, Paused, Destroyed, SaveInstanceState, Started, Stopped }

public class ActivityEventArgs : EventArgs
{
    public ActivityEventArgs(Activity activity, ActivityEvent ev) { Activity = activity; Event = ev; }
    public Activity Activity { get; }
    public ActivityEvent Event { get; }
}

public interface ICurrentActivity
{
    Activity Activity { get; set; }
    Context AppContext { get; }
    event EventHandler<ActivityEventArgs> ActivityStateChanged;
    void Init(Activity activity, Bundle bundle);
}

public static class CrossCurrentActivity
{
    public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

    sealed class CurrentActivityImplementation : ICurrentActivity
    {
        bool listening;

        public Activity Activity { get; set; }
        public Context AppContext => Application.Context;
        public event EventHandler<ActivityEventArgs> ActivityStateChanged;

        public void Init(Activity activity, Bundle bundle)
        {
            Activity = activity;
            if (listening) return;
            listening = true;
            Activity.StateChanged += (a, e) =>
            {
                if (e == ActivityEvent.Created || e == ActivityEvent.Started || e == ActivityEvent.Resumed) Activity = a;
                else if (e == ActivityEvent.Destroyed && Activity == a) Activity = null;
                ActivityStateChanged?.Invoke(this, new ActivityEventArgs(a, e));
            };
        }
    }
}

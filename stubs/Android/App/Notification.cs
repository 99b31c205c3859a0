// Stand-in for Mono.Android's notifications (Android.App.NotificationManager, Notification and its
// Builder, NotificationChannel): the manager keeps the posted notifications by id.
using System.Collections.Generic;
using Android.Content;

namespace Android.App;

public enum NotificationImportance { Default = 3, High = 4 }

public class NotificationChannel : Java.Lang.Object
{
    public NotificationChannel(string id, string name, NotificationImportance importance) { }
}

public class Notification : Java.Lang.Object
{
    public string Title { get; private set; }
    public string Text { get; private set; }

    public class Builder
    {
        readonly Notification notification = new Notification();

        public Builder(Context context) { }
        public Builder(Context context, string channelId) { }

        public Builder SetContentTitle(string title) { notification.Title = title; return this; }
        public Builder SetContentText(string text) { notification.Text = text; return this; }
        public Builder SetSmallIcon(int icon) => this;
        public Builder SetContentIntent(PendingIntent intent) => this;
        public Builder SetOngoing(bool ongoing) => this;
        public Notification Build() => notification;
    }
}

public class NotificationManager : Java.Lang.Object
{
    internal static readonly NotificationManager Device = new NotificationManager();

    /// <summary>The notifications on the device, by id.</summary>
    public Dictionary<int, Notification> Active { get; } = new Dictionary<int, Notification>();

    /// <summary>
    /// Keeps nothing in this stub, and the builders ignore the channel id, whereas Android
    /// registers the channel that notifications are posted to.
    /// </summary>
    public void CreateNotificationChannel(NotificationChannel channel) { }
    public void Notify(int id, Notification notification) { lock (Active) Active[id] = notification; }
    public void Cancel(int id) { lock (Active) Active.Remove(id); }
}

// Stand-in for Mono.Android's Android.Media ringtones: the device has no speaker, playing does nothing.
using Android.Content;

namespace Android.Media;

public enum RingtoneType { Ringtone = 1, Notification = 2 }

public class Ringtone : Java.Lang.Object
{
    public void Play() { }
}

public static class RingtoneManager
{
    public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant());
    public static Ringtone GetRingtone(Context context, Android.Net.Uri uri) => new Ringtone();
}

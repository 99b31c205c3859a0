// Stand-in for Xamarin.Essentials (not served here), written from GalmeLio's callers:
// Preferences and SecureStorage kept in files of the data folder, Connectivity that the host
// switches, Permissions granted unless the host denies, AppInfo, PhoneDialer that records the number.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Stubs;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly StubData.FileDictionary store = new StubData.FileDictionary("preferences");

        public static bool ContainsKey(string key) => store.Load().ContainsKey(key);
        public static void Remove(string key) => store.Change(d => d.Remove(key));
        public static void Clear() => store.Change(d => d.Clear());

        public static string Get(string key, string defaultValue) => store.Load().TryGetValue(key, out var v) ? v : defaultValue;
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue, bool.Parse);
        public static int Get(string key, int defaultValue) => Read(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        public static long Get(string key, long defaultValue) => Read(key, defaultValue, s => long.Parse(s, CultureInfo.InvariantCulture));
        public static double Get(string key, double defaultValue) => Read(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));

        public static void Set(string key, string value) => store.Change(d => d[key] = value);
        public static void Set(string key, bool value) => Set(key, value.ToString());
        public static void Set(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, long value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, double value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        static T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            var value = Get(key, (string)null);
            try { return value == null ? defaultValue : parse(value); }
            catch (FormatException) { return defaultValue; }
        }
    }

    public static class SecureStorage
    {
        static readonly StubData.FileDictionary store = new StubData.FileDictionary("securestorage");

        public static Task<string> GetAsync(string key) => Task.FromResult(store.Load().TryGetValue(key, out var v) ? v : null);
        public static Task SetAsync(string key, string value)
        {
            store.Change(d => d[key] = value);
            return Task.CompletedTask;
        }
        public static bool Remove(string key)
        {
            var removed = false;
            store.Change(d => removed = d.Remove(key));
            return removed;
        }
        public static void RemoveAll() => store.Change(d => d.Clear());
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;
        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess access = NetworkAccess.Internet;

        static EventHandler<ConnectivityChangedEventArgs> changed;

        public static NetworkAccess NetworkAccess => AppProcess.Life.IsCancellationRequested ? NetworkAccess.None : access;

        /// <summary>Told to the subscribers whose app's process still lives.</summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                var life = AppProcess.Life;
                changed += (s, e) => { if (!life.IsCancellationRequested) value(s, e); };
            }
            remove { }
        }

        /// <summary>Called by the host (network on/off).</summary>
        public static void SetNetworkAccess(NetworkAccess value)
        {
            if (access == value) return;
            access = value;
            changed?.Invoke(null, new ConnectivityChangedEventArgs(value));
        }

        /// <summary>The device's HTTP proxy (the host makes it HttpClient.DefaultProxy): with the network off, requests fail.</summary>
        public static readonly System.Net.IWebProxy Proxy = new NetworkSwitch();

        sealed class NetworkSwitch : System.Net.IWebProxy
        {
            public System.Net.ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) => new Uri("http://127.0.0.1:0"); // no route: the request fails at once
            public bool IsBypassed(Uri host) => NetworkAccess == NetworkAccess.Internet;
        }
    }
}

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        /// <summary>The app's version name; the Android host sets it from the app's manifest.</summary>
        public static string VersionString { get; set; } = "1.0.0";
    }
}

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission { }
        public class Camera : BasePermission { }
        public class LocationWhenInUse : BasePermission { }
        public class LocationAlways : BasePermission { }

        /// <summary>The denied ones, kept in the data folder as the device keeps them over a restart.</summary>
        static readonly StubData.FileDictionary denied = new StubData.FileDictionary("permissions");

        /// <summary>Called by the host: the user denies (or grants again) a permission, e.g. SetDenied&lt;Camera&gt;(true).</summary>
        public static void SetDenied<TPermission>(bool isDenied) where TPermission : BasePermission =>
            denied.Change(d => { if (isDenied) d[typeof(TPermission).Name] = "denied"; else d.Remove(typeof(TPermission).Name); });

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            Task.FromResult(denied.Load().ContainsKey(typeof(TPermission).Name) ? PermissionStatus.Denied : PermissionStatus.Granted);

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            CheckStatusAsync<TPermission>();
    }

    public static class PhoneDialer
    {
        /// <summary>The last number the app dialed (the host shows it).</summary>
        public static string LastNumber { get; private set; }

        public static void Open(string number) => LastNumber = number;
    }
}

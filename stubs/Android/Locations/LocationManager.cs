// Stand-in for Mono.Android's Android.Locations: the LocationManager hands the host's GPS fixes to the
// listeners that asked for updates and keeps the last one.
using System.Collections.Generic;
using Android.OS;

namespace Android.Locations;

public enum Accuracy { Fine = 1, Coarse = 2 }
public enum Power { Low = 1, Medium = 2, High = 3 }
public enum Availability { OutOfService, TemporarilyUnavailable, Available }

public class Criteria : Java.Lang.Object
{
    public Accuracy Accuracy { get; set; }
    public Power PowerRequirement { get; set; }
    public bool AltitudeRequired { get; set; }
    public bool SpeedRequired { get; set; }
    public bool BearingRequired { get; set; }
}

public class Location : Java.Lang.Object
{
    public Location(string provider) => Provider = provider;
    public string Provider { get; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}

public interface ILocationListener
{
    void OnLocationChanged(Location location);
    void OnProviderDisabled(string provider);
    void OnProviderEnabled(string provider);
    void OnStatusChanged(string provider, Availability status, Bundle extras);
}

public class LocationManager : Java.Lang.Object
{
    public const string GpsProvider = "gps";
    internal static readonly LocationManager Device = new LocationManager();
    readonly List<ILocationListener> listeners = new List<ILocationListener>();
    Location last;

    /// <summary>
    /// Always answers gps, whatever the criteria or enabledOnly.
    /// </summary>
    public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;
    /// <summary>
    /// Ignores the provider and the time and distance limits, and adds a listener again if it is
    /// already registered, so it hears each fix twice; Android replaces the earlier registration.
    /// </summary>
    public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener) => listeners.Add(listener);
    public void RemoveUpdates(ILocationListener listener) => listeners.RemoveAll(l => l == listener);
    public Location GetLastKnownLocation(string provider) => last;

    /// <summary>The host's GPS fix: kept as the last known location and handed to each listener.</summary>
    public static void Fix(double latitude, double longitude)
    {
        Device.last = new Location(GpsProvider) { Latitude = latitude, Longitude = longitude };
        foreach (var listener in Device.listeners.ToArray())
            listener.OnLocationChanged(Device.last);
    }
}

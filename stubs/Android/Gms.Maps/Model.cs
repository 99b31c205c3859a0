// Stand-in for Xamarin.GooglePlayServices.Maps' Android.Gms.Maps.Model: positions, bounds, camera positions,
// markers and their icons (the drawable they show and the texts drawn on it).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;

namespace Android.Gms.Maps.Model;

public class LatLng : Java.Lang.Object
{
    /// <summary>
    /// Stores the values as given, while Android clamps latitude to −90..90 and wraps longitude
    /// into −180..180.
    /// </summary>
    public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
    public double Latitude { get; }
    public double Longitude { get; }
    public override string ToString() => FormattableString.Invariant($"{Latitude:0.#####},{Longitude:0.#####}");
}

public class CameraPosition : Java.Lang.Object
{
    public CameraPosition(LatLng target, float zoom) { Target = target; Zoom = zoom; }
    public LatLng Target { get; }
    public float Zoom { get; }
}

public class LatLngBounds : Java.Lang.Object
{
    public LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
    public LatLng Southwest { get; }
    public LatLng Northeast { get; }
    public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);

    public sealed class Builder : Java.Lang.Object
    {
        readonly List<LatLng> points = new List<LatLng>();

        public Builder Include(LatLng point) { points.Add(point); return this; }

        /// <summary>
        /// Takes the plain minimum and maximum longitudes, with no wrap across the 180th meridian
        /// as Android's builder does, and an empty builder throws InvalidOperationException here
        /// rather than Android's IllegalStateException.
        /// </summary>
        public LatLngBounds Build() => new LatLngBounds(
            new LatLng(points.Min(p => p.Latitude), points.Min(p => p.Longitude)),
            new LatLng(points.Max(p => p.Latitude), points.Max(p => p.Longitude)));
    }
}

/// <summary>A marker's icon: the drawable it shows and the texts drawn on it.</summary>
public class BitmapDescriptor : Java.Lang.Object
{
    internal BitmapDescriptor(string name, IEnumerable<string> texts) { Name = name; Texts = texts.ToList(); }
    public string Name { get; }
    public IReadOnlyList<string> Texts { get; }
    public override string ToString() => string.Join(" ", Texts.Prepend(Name).Where(t => !string.IsNullOrEmpty(t)));
}

public static class BitmapDescriptorFactory
{
    public static BitmapDescriptor FromResource(int resourceId) =>
        new BitmapDescriptor(Android.Content.Res.Resources.App.GetResourceEntryName(resourceId), new string[0]);

    public static BitmapDescriptor FromBitmap(Bitmap image) => new BitmapDescriptor(image.Name, image.Texts);
}

public class MarkerOptions : Java.Lang.Object
{
    public LatLng Position { get; private set; }
    public BitmapDescriptor Icon { get; private set; }

    public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
    public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
}

public class Marker : Java.Lang.Object
{
    public LatLng Position { get; set; }
    public BitmapDescriptor Icon { get; set; }
    public float Rotation { get; set; }
    public bool Visible { get; set; } = true;
}

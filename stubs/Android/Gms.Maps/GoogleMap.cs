// Stand-in for Xamarin.GooglePlayServices.Maps (Android.Gms.Maps and .Model): a GoogleMap that keeps
// its markers and camera; the SupportMapFragment hands it out once attached, on the UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.StandIn;
using Android.Views;
using AndroidX.Fragment.App;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps;

public interface IOnMapReadyCallback
{
    void OnMapReady(GoogleMap googleMap);
}

public class SupportMapFragment : Fragment
{
    readonly List<IOnMapReadyCallback> waiting = new List<IOnMapReadyCallback>();
    GoogleMap map;

    public static SupportMapFragment NewInstance() => new SupportMapFragment();

    public void GetMapAsync(IOnMapReadyCallback callback)
    {
        if (map != null) AndroidDevice.Post(() => callback.OnMapReady(map));
        else waiting.Add(callback);
    }

    protected override void OnAttached()
    {
        map = new GoogleMap(Container);
        waiting.ForEach(c => AndroidDevice.Post(() => c.OnMapReady(map)));
        waiting.Clear();
    }
}

public class GoogleMap : Java.Lang.Object
{
    static readonly List<GoogleMap> all = new List<GoogleMap>();

    internal GoogleMap(View container)
    {
        Container = container;
        lock (all) all.Add(this);
    }

    /// <summary>Every map made so far (the host shows those whose view is on screen).</summary>
    public static IReadOnlyList<GoogleMap> All { get { lock (all) return all.ToList(); } }

    public View Container { get; }
    public List<Marker> Markers { get; } = new List<Marker>();
    public CameraPosition Camera { get; private set; } = new CameraPosition(new LatLng(0, 0), 2);
    public bool TrafficEnabled { get; set; }

    public event EventHandler<CameraChangeEventArgs> CameraChange;
    public event EventHandler<MarkerClickEventArgs> MarkerClick;

    public void Clear() => Markers.Clear();

    public Marker AddMarker(MarkerOptions options)
    {
        var marker = new Marker { Position = options.Position, Icon = options.Icon };
        Markers.Add(marker);
        return marker;
    }

    public void AnimateCamera(CameraUpdate update)
    {
        // Jumps to the new position and raises CameraChange within the call, while Android moves
        // the camera over an animation and reports the change afterwards.
        Camera = update.Position;
        CameraChange?.Invoke(this, new CameraChangeEventArgs(Camera));
    }

    public void SetOnMapLoadedCallback(IOnMapLoadedCallback callback) => AndroidDevice.Post(callback.OnMapLoaded);

    /// <summary>The host's tap on a marker.</summary>
    public void Click(Marker marker) => MarkerClick?.Invoke(this, new MarkerClickEventArgs(marker));

    public interface IOnMapLoadedCallback
    {
        void OnMapLoaded();
    }

    public class CameraChangeEventArgs : EventArgs
    {
        public CameraChangeEventArgs(CameraPosition position) => Position = position;
        public CameraPosition Position { get; }
    }

    public class MarkerClickEventArgs : EventArgs
    {
        public MarkerClickEventArgs(Marker marker) => Marker = marker;
        public Marker Marker { get; }
        public bool Handled { get; set; } = true;
    }
}

public class CameraUpdate : Java.Lang.Object
{
    internal CameraUpdate(CameraPosition position) => Position = position;
    internal CameraPosition Position { get; }
}

public static class CameraUpdateFactory
{
    public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(new CameraPosition(latLng, zoom));

    /// <summary>The bounds' center, at the zoom that shows their larger span.</summary>
    public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
    {
        // Android fits the bounds to the map's size less the padding; this stub ignores both, so a
        // 10-degree span gives zoom log2(360 / 10) − 1 ≈ 4.17, kept within 2 to 21.
        var span = Math.Max(bounds.Northeast.Latitude - bounds.Southwest.Latitude, bounds.Northeast.Longitude - bounds.Southwest.Longitude);
        var zoom = (float)Math.Clamp(Math.Log2(360 / Math.Max(span, 1e-6)) - 1, 2, 21);
        return new CameraUpdate(new CameraPosition(bounds.Center, zoom));
    }
}

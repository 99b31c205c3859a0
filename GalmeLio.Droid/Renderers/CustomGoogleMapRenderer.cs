/*
 * Renders a CustomMapView on Android as a Google map hosted in a frame layout, with a vehicle pin
 * and route markers. Creating the native control adds a map fragment and asks for the map
 * asynchronously. Once the map is ready and loaded, the marker list is drawn and the camera is
 * framed according to the view's focus mode. Later changes to the position, marker and
 * location-visibility properties move or rotate the vehicle pin, redraw every marker, or show or
 * hide the pin. Zoom changes and marker clicks are reported back to the view through its
 * OnMapZoomed method and OnMarkerClickedCommand.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(GalmeLio.Views.CustomMapView), typeof(GalmeLio.Droid.Renderers.CustomGoogleMapRenderer))]
namespace GalmeLio.Droid.Renderers
{
    using Android.Gms.Maps;
    using Android.Gms.Maps.Model;
    using Android.Graphics;
    using GalmeLio.Droid.Renderers;
    using GalmeLio.Views;
    using Java.Lang;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using GoogleMap = Android.Gms.Maps.GoogleMap;
    using Object = Java.Lang.Object;
    using Point = Xamarin.Forms.Point;

    public class CustomGoogleMapRenderer : ViewRenderer<CustomMapView, CustomFrameLayout>
    {
        private readonly Android.Content.Context context;

        private bool _disposed;

        /// <summary>
        /// Stays null until SetMapFragment runs, and googleMap stays null until the fragment's
        /// async callback fires, so the handlers below check for null before touching the map.
        /// </summary>
        private SupportMapFragment mapFragment;

        private GoogleMap googleMap;

        /// <summary>
        /// Recreated on every marker redraw because GoogleMap.Clear removes it along with the route
        /// markers.
        /// </summary>
        private Marker vehicleMarker;

        /// <summary>
        /// The last position applied to the vehicle pin; GetAngle measures the heading of the next
        /// move from it.
        /// </summary>
        private Point previousLocation;

        /// <summary>
        /// Starts at -1, which no real zoom equals, so the first camera change always reports a
        /// zoom to the view.
        /// </summary>
        private float currentZoom = -1;

        public CustomGoogleMapRenderer(Android.Content.Context context)
            : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CustomMapView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // On first attachment the map isn't ready yet, so the three handlers below return
                // early; the map-loaded callback draws the markers later.
                CreateNativeControl();
                HandleCurrentLocationChanged(this.Element.CurrentPosition);
                HandleMarkersChanged(this.Element.Markers);
                HandleLocationVisibilityChanged(this.Element.IsCurrentLocationVisible);
            }
        }
        /// <summary>
        /// Property names are matched as literal strings, so renaming the view's properties means
        /// updating these checks too.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPosition")
            {
                HandleCurrentLocationChanged(this.Element.CurrentPosition);
            }
            else if (e.PropertyName == "Markers")
            {
                HandleMarkersChanged(this.Element.Markers);
            }
            else if (e.PropertyName == "IsCurrentLocationVisible")
            {
                HandleLocationVisibilityChanged(this.Element.IsCurrentLocationVisible);
            }

            base.OnElementPropertyChanged(sender, e);
        }
        protected override CustomFrameLayout CreateNativeControl()
        {
            CustomFrameLayout frameLayout = new CustomFrameLayout(this.context);
            // The frame becomes the renderer's control before the map fragment is placed inside it
            // by id.
            this.SetNativeControl(frameLayout);

            this.SetMapFragment(frameLayout);
            return frameLayout;
        }

        private void HandleMarkersChanged(System.Collections.Generic.IList<CustomMapMarker> markers)
        {
            if (this.googleMap == null)
            {
                return;
            }

            // Clear wipes every marker on the map, so the whole set is rebuilt from the list on
            // each call.
            this.googleMap.Clear();

            this.AddVehicleMarker();

            // A null list still leaves the vehicle pin on the map, but it skips the camera framing
            // below.
            if (markers == null)
            {
                return;
            }

            foreach (var customMapMarker in markers)
            {
                BitmapDescriptor markerLayout;
                // The branches are checked in order, so a Base point always gets the
                // final-destination icon, whatever its other flags. An airport that is neither
                // completed nor upcoming is shown as at-destination. Non-airport points get a
                // numbered pin: a completed stop with OnRouteNumber 3 shows "3" drawn on the
                // completed-task image.
                if (customMapMarker.PointType == DestinationPoint.Base)
                {
                    markerLayout = BitmapDescriptorFactory.FromResource(Resource.Drawable.final_destination);
                }
                else if (customMapMarker.IsCompleted && customMapMarker.IsAirport)
                {
                    markerLayout = BitmapDescriptorFactory.FromResource(Resource.Drawable.completed_flight);
                }
                else if (!customMapMarker.IsCompleted && !customMapMarker.IsUpcoming && customMapMarker.IsAirport)
                {
                    markerLayout = BitmapDescriptorFactory.FromResource(Resource.Drawable.at_destination);
                }
                else if (customMapMarker.IsUpcoming && customMapMarker.IsAirport)
                {
                    markerLayout = BitmapDescriptorFactory.FromResource(Resource.Drawable.next_flight);
                }
                else
                {
                    if (customMapMarker.IsCompleted)
                    {
                        markerLayout = BitmapDescriptorFactory.FromBitmap(this.GetPinBitmap(customMapMarker.OnRouteNumber.ToString(), Resource.Drawable.completed_task));
                    }
                    else if (customMapMarker.IsUpcoming)
                    {
                        markerLayout = BitmapDescriptorFactory.FromBitmap(this.GetPinBitmap(customMapMarker.OnRouteNumber.ToString(), Resource.Drawable.next_task));
                    }
                    else
                    {
                        markerLayout = BitmapDescriptorFactory.FromBitmap(this.GetPinBitmap(customMapMarker.OnRouteNumber.ToString(), Resource.Drawable.outstanding_task));
                    }
                }
                // Position.X is used as latitude and Position.Y as longitude; OnMarkerClick relies
                // on the same pairing.
                var markerOptions = new MarkerOptions().SetPosition(new LatLng(customMapMarker.Position.X, customMapMarker.Position.Y)).SetIcon(markerLayout);
                this.googleMap.AddMarker(markerOptions);
            }

            if (this.Element.MapFocusMode == FocusMode.Preview)
            {
                // Preview frames every route marker, but it leaves out the vehicle pin.
                ShowPoints(markers.Select(t => new LatLng(t.Position.X, t.Position.Y)).ToList());
            }
            else if (this.Element.MapFocusMode == FocusMode.Navigation)
            {
                // Navigation frames only the first upcoming marker together with the vehicle's
                // current position, and it does nothing when no marker is upcoming.
                CustomMapMarker marker = markers.FirstOrDefault(t => t.IsUpcoming);

                if (marker != null && this.vehicleMarker != null)
                {
                    var position = marker.Position;
                    var currentLocation = this.vehicleMarker.Position;

                    var points = new System.Collections.Generic.List<LatLng>();
                    points.Add(new LatLng(position.X, position.Y));
                    points.Add(currentLocation);
                    ShowPoints(points);
                }
            }
        }

        private void ShowPoints(System.Collections.Generic.List<LatLng> points)
        {
            if (points.Count == 0)
            {
                return;
            }

            LatLngBounds.Builder builder = new LatLngBounds.Builder();
            // A single point cannot form useful bounds, so the camera centres on it at a fixed
            // zoom of 14.
            if (points.Count == 1)
            {
                googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(points.First(), 14));
                return;
            }
            foreach (LatLng t in points)
            {
                builder.Include(t);
            }
            var bounds = builder.Build();
            // The 170 pixels of padding keep pins at the edges from being cut off by the viewport.
            googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 170));
        }

        private Bitmap GetPinBitmap(string number, int image)
        {
            // Decoded resource bitmaps may be immutable, so a mutable ARGB_8888 copy is made for
            // the canvas to draw on.
            var bitmap = BitmapFactory.DecodeResource(this.Resources, image).Copy(Bitmap.Config.Argb8888, true);
            Paint paint = new Paint();
            var canvas = new Canvas(bitmap);
            canvas.DrawBitmap(bitmap, 0, 0, paint);
            Paint paintText = new Paint
            {
                TextSize = 40,
                Color = Android.Graphics.Color.White
            };
            paintText.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcOver));
            // The text starts near the centre: for a 100×120 pin the text's left edge is at x 39
            // and its baseline at y 55. The fixed offsets assume short numbers at text size 40.
            canvas.DrawText(number, (bitmap.Width / 2) - 11, (bitmap.Height / 2) - 5, paintText);
            return bitmap;
        }

        private void SetMapFragment(CustomFrameLayout frame)
        {
            mapFragment = SupportMapFragment.NewInstance();
            var fragTx = this.Context.GetFragmentManager().BeginTransaction();
            // The fragment goes into the container whose id the frame carries, so the map is shown
            // inside this renderer's control.
            fragTx.Add(frame.Id, mapFragment);
            fragTx.Commit();

            var mapReadyListener = new MapReadyListener(this.OnMapReady);
            // The callback runs later; until then googleMap is null and marker updates are
            // ignored.
            mapFragment.GetMapAsync(mapReadyListener);
        }

        private void HandleCurrentLocationChanged(Point currentLocation)
        {
            if (this.vehicleMarker == null)
            {
                return;
            }

            this.vehicleMarker.Position = new LatLng(currentLocation.X, currentLocation.Y);

            // GetAngle gives 90 degrees when only Y (longitude) grows, so subtracting 90 turns
            // that move into a rotation of 0. When only X grows, the angle is 360, giving a
            // rotation of 270.
            this.vehicleMarker.Rotation = (float)(this.GetAngle(currentLocation) - 90);

            this.previousLocation = currentLocation;
        }

        private void HandleLocationVisibilityChanged(bool visible)
        {
            if (this.vehicleMarker == null)
            {
                return;
            }

            this.vehicleMarker.Visible = visible;
        }

        /// <summary>
        /// Computes atan2(deltaY, deltaX) folded into degrees in (0, 360]. Example: deltaX 1 and
        /// deltaY 1 gives atan2(-1, 1) = -π/4, which becomes π/4, or 45 degrees. deltaX 0 and
        /// deltaY -1 gives π/2, which becomes 2π - π/2, or 270 degrees.
        /// </summary>
        private double GetAngle(Point screenPoint)
        {
            var deltaX = screenPoint.X - this.previousLocation.X;
            var deltaY = screenPoint.Y - this.previousLocation.Y;
            double angle = System.Math.Atan2(-deltaY, deltaX);
            if (angle < 0)
            {
                angle = System.Math.Abs(angle);
            }
            else
            {
                angle = 2 * System.Math.PI - angle;
            }

            return angle * 180 / System.Math.PI;
        }

        private void AddVehicleMarker()
        {
            var markerLayout = BitmapDescriptorFactory.FromResource(Resource.Drawable.vehicle_pin);
            var marker = new MarkerOptions().SetPosition(new LatLng(this.Element.CurrentPosition.X, this.Element.CurrentPosition.Y)).SetIcon(markerLayout);
            this.vehicleMarker = this.googleMap.AddMarker(marker);
            // The new pin takes the view's current visibility, because it replaces a pin whose
            // visibility may have been set earlier.
            this.vehicleMarker.Visible = this.Element.IsCurrentLocationVisible;
        }

        private void OnMapReady(GoogleMap map)
        {
            googleMap = map;

            googleMap.TrafficEnabled = true;

            // Markers are drawn only once the map has fully loaded. The Element check covers a
            // renderer that was detached before loading finished.
            var mapLoadedListener = new MapLoadedListener(() =>
            {
                if (this.Element != null)
                {
                    this.HandleMarkersChanged(this.Element.Markers);
                }
            });

            googleMap.SetOnMapLoadedCallback(mapLoadedListener);

            googleMap.CameraChange += (s, e) =>
            {
                // With float.Epsilon as the threshold, any change in zoom counts. Pans and
                // rotations that keep the zoom are not reported.
                if (System.Math.Abs(this.currentZoom - e.Position.Zoom) > float.Epsilon)
                {
                    this.currentZoom = e.Position.Zoom;
                    this.Element.OnMapZoomed(this.currentZoom);
                }
            };

            map.MarkerClick += this.OnMarkerClick;
        }

        private void OnMarkerClick(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            if (this.Element != null && this.Element.OnMarkerClickedCommand != null && this.Element.Markers.Any())
            {
                // Markers are matched by exact coordinate equality with the clicked pin. A click
                // with no match, such as on the vehicle pin at a position shared by no marker,
                // passes null to the command.
                var marker = this.Element.Markers.FirstOrDefault(t => t.Position.X == e.Marker.Position.Latitude && t.Position.Y == e.Marker.Position.Longitude);
                if (this.Element.OnMarkerClickedCommand.CanExecute(marker))
                {
                    this.Element.OnMarkerClickedCommand.Execute(marker);
                }
            }
        }
    }

    /// <summary>
    /// Adapts a .NET delegate to the map's Java ready callback; deriving from Java.Lang.Object lets
    /// it implement the Java interface.
    /// </summary>
    public class MapReadyListener : Object, IOnMapReadyCallback
    {
        private Action<GoogleMap> onMapReady;

        public void OnMapReady(GoogleMap googleMap)
        {
            this.onMapReady.Invoke(googleMap);
        }

        public MapReadyListener(Action<GoogleMap> onMapReady)
        {
            this.onMapReady = onMapReady;
        }
    }
    /// <summary>
    /// Same adapter as MapReadyListener, for the map-loaded callback.
    /// </summary>
    public class MapLoadedListener : Object, GoogleMap.IOnMapLoadedCallback
    {
        private Action onMapLoaded;

        public void OnMapLoaded()
        {
            this.onMapLoaded.Invoke();
        }

        public MapLoadedListener(Action onMapLoaded)
        {
            this.onMapLoaded = onMapLoaded;
        }
    }

    /// <summary>
    /// Serves as the renderer's native control and as the container that receives the map fragment.
    /// </summary>
    public class CustomFrameLayout : Android.Widget.FrameLayout, Android.Views.View.IOnFocusChangeListener
    {
        public CustomFrameLayout(Android.Content.Context context) : base(context)
        {
        }

        public void OnFocusChange(Android.Views.View v, bool hasFocus)
        {
        }
    }
}

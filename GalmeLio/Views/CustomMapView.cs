/*
 * Defines a BoxView-based map element that exposes position, markers, focus mode, a marker-click
 * command and location visibility as two-way bindable properties, plus the read-only marker type
 * it holds. Only CurrentPosition is driven from this code: the constructor seeds it from the
 * beacon service's last location and then keeps it updated from that service's location stream.
 * Zoom notifications are reported to App Center Analytics without using the zoom level.
 */
using System;
using System.Collections.Generic;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Constants;
using MvvmCross.Commands;
using MvvmCross;
using Xamarin.Forms;
using System.Reactive.Linq;
using Microsoft.AppCenter.Analytics;

namespace GalmeLio.Views
{
    public class CustomMapView : BoxView
    {
        public static readonly BindableProperty CurrentPositionProperty =
            BindableProperty.Create("CurrentPosition", typeof(Point), typeof(CustomMapView), null, BindingMode.TwoWay, null,
                                        null, null, null);

        public static readonly BindableProperty MarkersProperty =
            BindableProperty.Create("Markers", typeof(IList<CustomMapMarker>), typeof(CustomMapView), null, BindingMode.TwoWay, null,
                                        null, null, null);

        public static readonly BindableProperty MapFocusModeProperty =
            BindableProperty.Create("MapFocusMode", typeof(FocusMode), typeof(CustomMapView), null, BindingMode.TwoWay, null,
                                        null, null, null);

        public static readonly BindableProperty OnMarkerClickedCommandProperty =
            BindableProperty.Create("OnMarkerClickedCommand", typeof(IMvxCommand<CustomMapMarker>), typeof(CustomMapView), null, BindingMode.TwoWay, null,
                                        null, null, null);

        public static readonly BindableProperty IsCurrentLocationVisibleProperty =
            BindableProperty.Create("IsCurrentLocationVisible", typeof(bool), typeof(CustomMapView), null, BindingMode.TwoWay, null,
                                        null, null, null);

        public Point CurrentPosition
        {
            get { return (Point)GetValue(CurrentPositionProperty); }
            set
            {
                SetValue(CurrentPositionProperty, value);
            }
        }
        public IList<CustomMapMarker> Markers
        {
            get { return (IList<CustomMapMarker>)GetValue(MarkersProperty); }
            set
            {
                SetValue(MarkersProperty, value);
            }
        }
        public FocusMode MapFocusMode
        {
            get { return (FocusMode)GetValue(MapFocusModeProperty); }
            set
            {
                SetValue(MapFocusModeProperty, value);
            }
        }
        public IMvxCommand<CustomMapMarker> OnMarkerClickedCommand
        {
            get { return (IMvxCommand<CustomMapMarker>)GetValue(OnMarkerClickedCommandProperty); }
            set
            {
                SetValue(OnMarkerClickedCommandProperty, value);
            }
        }
        public bool IsCurrentLocationVisible
        {
            get { return (bool)GetValue(IsCurrentLocationVisibleProperty); }
            set
            {
                SetValue(IsCurrentLocationVisibleProperty, value);
            }
        }

        /// <summary>
        /// Resolves IBeaconService from the MvvmCross container, so the service must be registered
        /// before any instance is created, including instances created from XAML.
        /// </summary>
        public CustomMapView()
        {
            var beaconService = Mvx.Resolve<IBeaconService>();
            CurrentPosition = beaconService.GetLastLocation();

            // Rx Throttle passes a location on only after one second with no newer one, so bursts
            // of updates collapse to their last value. The value is set on the main thread because
            // CurrentPosition feeds bound UI.
            beaconService.GetCurrentLocationObservable()
                .Throttle(TimeSpan.FromSeconds(1))
                .Subscribe(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CurrentPosition = t;
                });
            });
        }

        /// <summary>
        /// The zoom argument is ignored, and only the event name is sent.
        /// </summary>
        public void OnMapZoomed(float zoom)
        {
            Analytics.TrackEvent(Core.Constants.Analytics.Events.MapZoom);
        }
    }

    /// <summary>
    /// Read-only description of one map marker: its position, point type, linked entity id and
    /// route state.
    /// </summary>
    public class CustomMapMarker
    {
        public readonly int? OnRouteNumber;
        public readonly Point Position;
        public readonly DestinationPoint PointType;
        public readonly bool IsUpcoming;
        public readonly bool IsCompleted;
        public readonly Guid RelatedEntityId; 

        /// <summary>
        /// True only for the Airport point type.
        /// </summary>
        public bool IsAirport => PointType == DestinationPoint.Airport;

        /// <summary>
        /// Convenience overload that creates a marker with IsCompleted set to false.
        /// </summary>
        public CustomMapMarker(Guid relatedEntityId, Point point, DestinationPoint pointType, bool isUpcoming, int? onRouteNumber = null) : this(relatedEntityId, point, pointType, isUpcoming, onRouteNumber, false) { }

        public CustomMapMarker(Guid relatedEntityId, Point point, DestinationPoint pointType, bool isUpcoming, int? onRouteNumber, bool isCompleted)
        {
            RelatedEntityId = relatedEntityId;
            Position = point;
            PointType = pointType;
            IsCompleted = isCompleted;
            IsUpcoming = isUpcoming;
            // Shifts a supplied route number up by one, so 0 becomes 1 and 4 becomes 5, while null
            // stays null.
            OnRouteNumber = onRouteNumber == null ? onRouteNumber : onRouteNumber + 1;
        }
    }
}

using System.Collections.Generic;
using GalmeLio.Core.Models.Sync;
using GalmeLio.Core.Services;

namespace GalmeLio.Core.Models.Beacon
{
    /// <summary>
    /// The points list is kept by reference, not copied. Changing the list after construction
    /// changes the request.
    /// </summary>
    public class RouteSegmentRequest : UnitData
    {
        public RouteSegmentRequest(string tripId, List<GeoPoint> points)
        {
            TripId = tripId;
            Points = points;
        }

        public string TripId { get; }

        public List<GeoPoint> Points { get; }
    }

    /// <summary>
    /// Holds a single point taken at construction and never changed.
    /// </summary>
    public class CurrentLocationRequest : UnitData
    {
        public CurrentLocationRequest(GeoPoint point)
        {
            Point = point;
        }

        public GeoPoint Point { get; }
    }
}

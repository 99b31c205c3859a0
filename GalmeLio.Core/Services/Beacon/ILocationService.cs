/*
 * Push-style location source: callers start and stop updates, and each new GeoPoint arrives
 * through the OnLocationChanged event.
 */
namespace GalmeLio.Core.Services.Beacon
{
    public delegate void LocationChangedEventHandler(GeoPoint location);

    public interface ILocationService
    {
        event LocationChangedEventHandler OnLocationChanged;

        void StartLocationUpdates();

        void StopLocationUpdates();
    }
}

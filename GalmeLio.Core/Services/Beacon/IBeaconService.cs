/*
 * Turns location beaconing on (asynchronously) and off (synchronously) and exposes the location
 * both as a stream and as a last-known snapshot, as Xamarin.Forms points.
 */
using System;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Beacon
{
    public interface IBeaconService
    {
        Task EnableBeaconAsync();

        void DisableBeacon();

        IObservable<Xamarin.Forms.Point> GetCurrentLocationObservable();

        Xamarin.Forms.Point GetLastLocation();
    }
}

/*
 * Checks whether a given navigator is available and starts navigation to a latitude and longitude.
 */
namespace GalmeLio.Core.Services.Trips.Abstraction
{
    public interface INavigatorService
    {
        bool IsNavigatorAvailable(Navigator navigator);
        void Navigate(Navigator navigator, double latitude, double longitude);
    }
}

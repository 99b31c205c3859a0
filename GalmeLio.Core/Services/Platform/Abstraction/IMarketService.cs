/*
 * Opens the market page for an application chosen from the ApplicationName enum.
 */
namespace GalmeLio.Core.Services.Platform.Abstraction
{
    public enum ApplicationName
    {
        Waze,
        TomTom
    };

    public interface IMarketService
    {
        void OpenMarketPage(ApplicationName applicationName);
    }
}

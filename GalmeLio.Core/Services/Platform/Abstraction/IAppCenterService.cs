/*
 * Platform-specific action that opens the App Center page; it takes no arguments.
 */
namespace GalmeLio.Core.Services.Platform.Abstraction
{
    public interface IAppCenterService
    {
        void OpenAppCenterPage();
    }
}

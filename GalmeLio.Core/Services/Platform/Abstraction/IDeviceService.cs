/*
 * Platform-specific action that opens the device settings.
 */
namespace GalmeLio.Core.Services.Platform.Abstraction
{
    public interface IDeviceService
    {
        void OpenSettings();
    }
}

/*
 * Holds the notification id and the action strings used to start and stop a service.
 */
namespace GalmeLio.Droid.NativeServices
{
    public static class Constants
    {
        public const int ServiceRunningNotificationId = 10000;

        public const string ActionStartService = "start_service";

        public const string ActionStopService = "stop_service";
    }
}

/*
 * String codes for login failures: an outdated or badly formatted app version, and a disabled user
 * account.
 */
namespace GalmeLio.Core.Settings.Application.User
{
    public static class AuthResponseCodesConstants
    {
        public const string VersionIsOutdated = "LOGIN_FAILED_SOFTWARE_VERSION_IS_OUTDATED";

        public const string InvalidVersionFormat = "LOGIN_FAILED_INVALID_VERSION_FORMAT";

        public const string DriverDeactivated = "USER_ACCOUNT_DISABLED";
    }
}

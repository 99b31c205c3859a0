using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GalmeLio.Core.Resources;

namespace GalmeLio.Core.Extensions
{
    /// <summary>
    /// The regex only adds "_" after a lowercase letter or digit, so "HTTPCode" becomes "HTTPCODE".
    /// Empty segments are dropped, so "A__B" becomes "Ab". Localized lookup keys are the type name
    /// plus the value name.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>InProcess -> IN_PROCESS (the backend's spelling of enum values).</summary>
        public static string FromCamelToJavaUpper(this string value) =>
            Regex.Replace(value, "(?<=[a-z0-9])([A-Z])", "_$1").ToUpperInvariant();

        /// <summary>IN_PROCESS -> InProcess.</summary>
        public static string FromJavaUpperToCamel(this string value) =>
            string.Concat(value.Split('_').Where(p => p.Length > 0)
                .Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1).ToLowerInvariant()));

        /// <summary>The localized text of an enum value (Localization's TypeNameValue string), else its name.</summary>
        public static string HumanizeWithLocale<T>(this T value) where T : struct, System.Enum =>
            Localization.ResourceManager.GetString(typeof(T).Name + value, Localization.Culture) ?? value.ToString();
    }
}

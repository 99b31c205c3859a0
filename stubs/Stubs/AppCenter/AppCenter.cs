// Stand-in for Microsoft.AppCenter (Analytics, Crashes): an analytics service that can't be had
// here, so a plain stand-in that writes what the app reports to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) { }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Console.Error.WriteLine($"[analytics] {name}" + (properties == null ? "" : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"))));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport { }

    public class ErrorAttachmentLog { }

    public static class Crashes
    {
        public static Func<ErrorReport, IEnumerable<ErrorAttachmentLog>> GetErrorAttachments { get; set; }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments) =>
            Console.Error.WriteLine($"[crashes] {exception.GetType().Name}: {exception.Message}" + (properties == null ? "" : " " + string.Join(", ", properties.Values)));
    }
}

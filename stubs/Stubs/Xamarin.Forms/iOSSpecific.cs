// Stands in for Xamarin.Forms (not served here), written from GalmeLio's callers: the iOS platform-specific calls, no-ops on this Android-only stand-in.

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific;

/// <summary>The iOS platform: its settings are no-ops on this Android-only stand-in.</summary>
public sealed class iOS : IConfigPlatform { }

public static class PageSpecifics
{
    public static IPlatformElementConfiguration<iOS, Xamarin.Forms.Page> SetUseSafeArea(this IPlatformElementConfiguration<iOS, Xamarin.Forms.Page> config, bool value) => config;
    public static bool UsingSafeArea(this IPlatformElementConfiguration<iOS, Xamarin.Forms.Page> config) => false;
}

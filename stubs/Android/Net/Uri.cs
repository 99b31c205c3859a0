// Stand-in for Mono.Android's Android.Net.Uri: a parsed URI string with its scheme.
namespace Android.Net;

public class Uri : Java.Lang.Object
{
    readonly string text;
    Uri(string text) => this.text = text;

    public static Uri Parse(string uriString) => new Uri(uriString);
    public string Scheme => text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null;
    public override string ToString() => text;
}

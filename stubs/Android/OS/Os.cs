// Stand-in for Mono.Android's Android.OS: Bundle, Build.VERSION and IBinder, as GalmeLio.Droid uses them.
using System.Collections.Generic;

namespace Android.OS;

public class Bundle : Java.Lang.Object
{
    public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();
}

public interface IBinder { }

public enum BuildVersionCodes { O = 26, Tiramisu = 33 }

public static class Build
{
    public static class VERSION
    {
        public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
    }
}

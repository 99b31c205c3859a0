// Stand-in for Mono.Android's Android.Content (Context, ContextWrapper, Intent, ComponentName; Context is also the type
// that the camera binding takes), Android.Content.PM (PackageManager: no navigator app until one is installed from
// its market page) and Android.Content.Res.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Locations;
using Android.StandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LocationService = "location";
        public const string NotificationService = "notification";

        public virtual Context ApplicationContext => Application.Context;
        public virtual string PackageName => AndroidDevice.PackageName;
        public virtual ApplicationInfo ApplicationInfo => new ApplicationInfo { NonLocalizedLabel = AndroidDevice.Label };
        public virtual PackageManager PackageManager => PackageManager.Device;
        public virtual Resources Resources => Resources.App;
        public virtual Resources.Theme Theme => new Resources.Theme();

        /// <summary>
        /// Gives the resource's entry name in this stub, where Android gives the string resource's
        /// text.
        /// </summary>
        public string GetString(int resId) => Resources.GetResourceEntryName(resId);

        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == LocationService ? LocationManager.Device : name == NotificationService ? NotificationManager.Device : null;

        /// <summary>An activity of this app is launched; any other intent goes to an outside app, recorded for the host.</summary>
        public virtual void StartActivity(Intent intent)
        {
            if (intent.ComponentType != null) AndroidDevice.Post(() => Activity.Launch(intent.ComponentType, intent));
            else lock (AndroidDevice.OutsideApps) AndroidDevice.OutsideApps.Add(intent.ToString());
            if (intent.Data?.Scheme == "market") // the user installs the app that the market page shows
                PackageManager.Installed.Change(p => p[intent.Data.ToString().Split("id=")[1]] = "");
        }

        public virtual ComponentName StartService(Intent intent)
        {
            AndroidDevice.Post(() => Service.Start(intent));
            return new ComponentName(PackageName, intent.ComponentType.FullName);
        }

        public virtual bool StopService(Intent intent) => Service.Stop(intent.ComponentType);
    }

    public class ContextWrapper : Context { }

    public class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// The class name is dropped in this stub, unlike Android's ComponentName, which keeps it.
        /// </summary>
        public ComponentName(string package, string className) => PackageName = package;
        public string PackageName { get; }
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ReorderToFront = 0x20000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context context, Type type) => ComponentType = type;

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; }
        public ComponentName Component { get; private set; }
        /// <summary>The activity or service class of this app that the intent names.</summary>
        public Type ComponentType { get; }

        public Intent SetAction(string action) { Action = action; return this; }
        /// <summary>
        /// The flags are ignored in this stub, where Android keeps them on the intent.
        /// </summary>
        public Intent SetFlags(ActivityFlags flags) => this;
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public ComponentName ResolveActivity(PackageManager pm) => pm.ResolveActivity(this);

        public override string ToString() => $"{Action?.Replace("android.intent.action.", "")} {Data}";
    }
}

namespace Android.Content.PM
{
    public class ApplicationInfo
    {
        public int LabelRes { get; set; }
        public string NonLocalizedLabel { get; set; }
    }

    public class PackageInfo { }

    /// <summary>The device has the market, a browser, the settings and the dialer, but no navigator app
    /// until the user installs one from its market page (kept in the data folder).</summary>
    public class PackageManager
    {
        internal static readonly PackageManager Device = new PackageManager();
        internal static readonly Stubs.StubData.FileDictionary Installed = new Stubs.StubData.FileDictionary("packages");
        static readonly string[] NavigatorSchemes = { "waze", "google.navigation" };

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        public Intent GetLaunchIntentForPackage(string packageName) =>
            Installed.Load().ContainsKey(packageName) ? new Intent(Intent.ActionView, null).SetComponent(new ComponentName(packageName, "")) : null;

        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            packageName == AndroidDevice.PackageName || Installed.Load().ContainsKey(packageName) ? new PackageInfo() : throw new NameNotFoundException(packageName);

        internal ComponentName ResolveActivity(Intent intent) =>
            intent.ComponentType != null || !NavigatorSchemes.Contains(intent.Data?.Scheme)
                ? new ComponentName(intent.Data?.Scheme ?? AndroidDevice.PackageName, "") : null;
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        internal static readonly Resources App = new Resources();
        Dictionary<int, string> names;

        /// <summary>The entry name of an id of the app's Resource designer (the class its ResourceDesigner attribute names).</summary>
        public string GetResourceEntryName(int id)
        {
            names ??= AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetCustomAttributes<Android.Runtime.ResourceDesignerAttribute>().Select(d => a.GetType(d.FullName)))
                .Where(t => t != null).SelectMany(t => t.GetNestedTypes())
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static)).Where(f => f.IsLiteral && f.FieldType == typeof(int))
                .GroupBy(f => (int)f.GetRawConstantValue()).ToDictionary(g => g.Key, g => g.First().Name);
            return names.TryGetValue(id, out var name) ? name : id.ToString();
        }

        public class Theme
        {
            /// <summary>
            /// Always succeeds and gives back the attribute's own id in this stub; Android looks
            /// the attribute up in the theme and returns false when it is not set.
            /// </summary>
            public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs)
            {
                outValue.ResourceId = resid;
                return true;
            }
        }
    }
}

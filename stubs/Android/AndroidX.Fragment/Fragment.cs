// Stand-in for AndroidX.Fragment.App (Fragment, FragmentManager, FragmentTransaction): a committed
// transaction attaches its fragments to their container views on the UI thread.
using System.Collections.Generic;
using Android.StandIn;
using Android.Views;

namespace AndroidX.Fragment.App;

public class Fragment : Java.Lang.Object
{
    /// <summary>The view the fragment sits in, once attached.</summary>
    public View Container { get; private set; }

    internal void Attach(View container)
    {
        Container = container;
        OnAttached();
    }

    protected virtual void OnAttached() { }
}

public class FragmentManager : Java.Lang.Object
{
    public FragmentTransaction BeginTransaction() => new FragmentTransaction();
}

public class FragmentTransaction : Java.Lang.Object
{
    readonly List<(int Container, Fragment Fragment)> added = new List<(int, Fragment)>();

    public FragmentTransaction Add(int containerViewId, Fragment fragment)
    {
        added.Add((containerViewId, fragment));
        return this;
    }

    public int Commit()
    {
        AndroidDevice.Post(() => added.ForEach(a => a.Fragment.Attach(View.ById(a.Container))));
        return 0;
    }
}

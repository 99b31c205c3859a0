// Stand-in for Mono.Android's Android.Views.View and ViewGroup (and Android.Graphics.Drawables.Drawable):
// native views keep what the renderers and effects set on them.
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Content.Res;

namespace Android.Views
{
    /// <summary>
    /// Unlike Android, each new view gets a fresh positive Id instead of NO_ID (-1), and
    /// SetBackgroundResource only records the resource id, loading no drawable.
    /// </summary>
    public class View : Java.Lang.Object
    {
        static int lastId;
        static readonly Dictionary<int, System.WeakReference<View>> byId = new Dictionary<int, System.WeakReference<View>>();

        public View(Context context)
        {
            Context = context;
            Id = Interlocked.Increment(ref lastId);
            lock (byId) byId[Id] = new System.WeakReference<View>(this);
        }

        public Context Context { get; }
        public Resources Resources => Context.Resources;
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public int BackgroundResource { get; private set; }

        public void SetBackgroundResource(int resid) => BackgroundResource = resid;

        internal static View ById(int id)
        {
            lock (byId) return byId.TryGetValue(id, out var view) && view.TryGetTarget(out var v) ? v : null;
        }

        public interface IOnFocusChangeListener
        {
            void OnFocusChange(View v, bool hasFocus);
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }

        public List<View> Children { get; } = new List<View>();

        public void AddView(View child)
        {
            child.Parent = this;
            Children.Add(child);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }
}

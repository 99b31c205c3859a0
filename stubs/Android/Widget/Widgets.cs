// Stand-in for Mono.Android's Android.Widget: the native controls behind the renderers
// (TextView, EditText, Button, ImageView, FrameLayout) and the ArrayAdapter of a list dialog.
using System.Collections;
using Android.Content;
using Android.Graphics;
using Android.Text.Method;
using Android.Views;

namespace Android.Widget;

/// <summary>
/// These widgets only hold what is set on them; none of them measures or draws anything.
/// </summary>
public class TextView : View
{
    public TextView(Context context) : base(context) { }

    public string Text { get; set; }
    public PaintFlags PaintFlags { get; set; }
    public Color TextColor { get; private set; }
    public ITransformationMethod TransformationMethod { get; set; }

    public void SetTextColor(Color color) => TextColor = color;
}

public class EditText : TextView
{
    public EditText(Context context) : base(context) { }
}

public class Button : TextView
{
    public Button(Context context) : base(context) { }
}

public class ImageView : View
{
    public ImageView(Context context) : base(context) { }

    public ColorFilter ColorFilter { get; private set; }
    public void SetColorFilter(ColorFilter filter) => ColorFilter = filter;
    public void ClearColorFilter() => ColorFilter = null;
}

public class FrameLayout : ViewGroup
{
    public FrameLayout(Context context) : base(context) { }
}

public interface IListAdapter
{
    int Count { get; }
    Java.Lang.Object GetItem(int position);
}

public class ArrayAdapter : Java.Lang.Object, IListAdapter
{
    readonly IList items;

    /// <summary>
    /// The context and layout resource id are ignored here, unlike Android's ArrayAdapter, which
    /// inflates each row from that resource.
    /// </summary>
    public ArrayAdapter(Context context, int textViewResourceId, IList objects) => items = objects;

    public int Count => items.Count;
    public Java.Lang.Object GetItem(int position) => new Item(items[position]);

    sealed class Item : Java.Lang.Object
    {
        readonly object value;
        public Item(object value) => this.value = value;
        public override string ToString() => value?.ToString();
    }
}

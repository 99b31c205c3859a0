// Stands in for Xamarin.Forms (not served here), written from GalmeLio's callers:
// layouts (content view, frame, scroll view, stack layout, grid with its definitions). No layout pass is made.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms;

public abstract class Layout : View
{
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
    public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);

    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }

    /// <summary>
    /// This does nothing here; in Xamarin.Forms it lays the children out again at the layout's
    /// current size.
    /// </summary>
    public void ForceLayout() { }

    /// <summary>propertyChanged of a single-child property: the new child gets the owner as parent.</summary>
    internal static void Reparent(BindableObject owner, object oldValue, object newValue)
    {
        if (oldValue is Element o && o.Parent == owner)
            o.Parent = null;
        if (newValue is Element n)
            n.Parent = (Element)owner;
    }
}

[ContentProperty(nameof(Children))]
public abstract class Layout<T> : Layout where T : View
{
    readonly IList<T> children;

    protected Layout() => children = MakeChildren();

    internal virtual IList<T> MakeChildren() => new ElementCollection<T>(this);
    public IList<T> Children => children;
    internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(children);
}

[ContentProperty(nameof(Content))]
public class ContentView : Layout
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView),
        propertyChanged: Reparent);

    public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Append(Content);
}

public class Frame : ContentView
{
    public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);
    public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);

    public Frame() => SetValueCore(PaddingProperty, new Thickness(20), true);

    public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
    public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
}

[ContentProperty(nameof(Content))]
public class ScrollView : Layout
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView),
        propertyChanged: Reparent);
    public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);

    public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Append(Content);
}

public class StackLayout : Layout<View>
{
    public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
    public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6.0);

    public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
}

public class Grid : Layout<View>
{
    /// <summary>
    /// These four attached properties take any int here. In Xamarin.Forms, a Row or Column below
    /// zero, or a RowSpan or ColumnSpan below one, fails the property's value check, and the set
    /// throws ArgumentException.
    /// </summary>
    public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
    public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
    public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
    public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
    public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6.0);
    public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6.0);
    public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid),
        defaultValueCreator: b => new RowDefinitionCollection());
    public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid),
        defaultValueCreator: b => new ColumnDefinitionCollection());

    public static int GetRow(BindableObject b) => (int)b.GetValue(RowProperty);
    public static void SetRow(BindableObject b, int value) => b.SetValue(RowProperty, value);
    public static int GetColumn(BindableObject b) => (int)b.GetValue(ColumnProperty);
    public static void SetColumn(BindableObject b, int value) => b.SetValue(ColumnProperty, value);
    public static int GetRowSpan(BindableObject b) => (int)b.GetValue(RowSpanProperty);
    public static void SetRowSpan(BindableObject b, int value) => b.SetValue(RowSpanProperty, value);
    public static int GetColumnSpan(BindableObject b) => (int)b.GetValue(ColumnSpanProperty);
    public static void SetColumnSpan(BindableObject b, int value) => b.SetValue(ColumnSpanProperty, value);

    public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
    public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }
    public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty); set => SetValue(RowDefinitionsProperty, value); }
    public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); set => SetValue(ColumnDefinitionsProperty, value); }

    internal override IList<View> MakeChildren() => new GridChildren(this);
    public new IGridList<View> Children => (IGridList<View>)base.Children;

    public interface IGridList<T> : IList<T> where T : View
    {
        void Add(View view, int left, int top);
        void Add(View view, int left, int right, int top, int bottom);
    }

    sealed class GridChildren : System.Collections.ObjectModel.Collection<View>, IGridList<View>
    {
        readonly ElementCollection<View> inner;
        internal GridChildren(Grid grid) : this(new ElementCollection<View>(grid)) { }
        GridChildren(ElementCollection<View> inner) : base(inner) => this.inner = inner;

        public void Add(View view, int left, int top) => Add(view, left, left + 1, top, top + 1);

        public void Add(View view, int left, int right, int top, int bottom)
        {
            SetColumn(view, left);
            SetRow(view, top);
            // Here a right not past left, or a bottom not past top, becomes a span of 1, and a
            // negative left or top is kept; Xamarin.Forms throws ArgumentOutOfRangeException in
            // each of these cases.
            SetColumnSpan(view, Math.Max(1, right - left));
            SetRowSpan(view, Math.Max(1, bottom - top));
            Add(view);
        }
    }
}

public enum GridUnitType { Absolute, Star, Auto }

public struct GridLength
{
    public GridLength(double value) : this(value, GridUnitType.Absolute) { }

    /// <summary>
    /// Any value is kept here; Xamarin.Forms throws ArgumentException for a value below zero or for
    /// NaN.
    /// </summary>
    public GridLength(double value, GridUnitType type)
    {
        Value = value;
        GridUnitType = type;
    }

    public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
    public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

    public double Value { get; }
    public GridUnitType GridUnitType { get; }
    public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
    public bool IsAuto => GridUnitType == GridUnitType.Auto;
    public bool IsStar => GridUnitType == GridUnitType.Star;

    public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);

    /// <summary>"Auto", "*", "2*", "1.5*" or a number.</summary>
    internal static GridLength Parse(string s)
    {
        s = s.Trim();
        if (s.Equals("Auto", StringComparison.OrdinalIgnoreCase))
            return Auto;
        if (s.EndsWith("*"))
            return new GridLength(s.Length == 1 ? 1 : double.Parse(s.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
        return new GridLength(double.Parse(s, CultureInfo.InvariantCulture));
    }

    public override string ToString() => IsAuto ? "Auto" : IsStar ? Value + "*" : Value.ToString(CultureInfo.InvariantCulture);
}

/// <summary>
/// This is a plain class here, and changing Height raises nothing. In Xamarin.Forms, RowDefinition
/// is a BindableObject with a bindable Height and a SizeChanged event, and ColumnDefinition has the
/// same for Width.
/// </summary>
public sealed class RowDefinition
{
    public GridLength Height { get; set; } = GridLength.Star;
}

public sealed class ColumnDefinition
{
    public GridLength Width { get; set; } = GridLength.Star;
}

public sealed class RowDefinitionCollection : List<RowDefinition>
{
    internal static RowDefinitionCollection Parse(string s)
    {
        var c = new RowDefinitionCollection();
        c.AddRange(s.Split(',').Select(p => new RowDefinition { Height = GridLength.Parse(p) }));
        return c;
    }
}

public sealed class ColumnDefinitionCollection : List<ColumnDefinition>
{
    internal static ColumnDefinitionCollection Parse(string s)
    {
        var c = new ColumnDefinitionCollection();
        c.AddRange(s.Split(',').Select(p => new ColumnDefinition { Width = GridLength.Parse(p) }));
        return c;
    }
}

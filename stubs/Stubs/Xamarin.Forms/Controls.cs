// Stands in for Xamarin.Forms (not served here), written from GalmeLio's callers:
// the controls (label, entry, editor, buttons, image, switch, box, activity indicator), list view with
// its cells and templates, toolbar items. The host plays the user through the public Send*/Notify* members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms;

static class BP
{
    internal static BindableProperty Of<TOwner>(string name, Type type, object defaultValue = null, BindingMode mode = BindingMode.OneWay,
        BindableProperty.BindingPropertyChangedDelegate changed = null) =>
        BindableProperty.Create(name, type, typeof(TOwner), defaultValue, mode, propertyChanged: changed);

    /// <summary>propertyChanged of a command: its CanExecute takes part in IsEnabled.</summary>
    internal static void CommandChanged(BindableObject b, object oldValue, object newValue)
    {
        var ve = (VisualElement)b;
        if (oldValue is ICommand o)
            o.CanExecuteChanged -= ve.OnCanExecuteChanged;
        if (newValue is ICommand n)
            n.CanExecuteChanged += ve.OnCanExecuteChanged;
        ve.RefreshIsEnabled();
    }

    internal static void Execute(ICommand command, object parameter)
    {
        if (command?.CanExecute(parameter) == true)
            command.Execute(parameter);
    }
}

[ContentProperty(nameof(Text))]
public class Label : View
{
    public static readonly BindableProperty TextProperty = BP.Of<Label>(nameof(Text), typeof(string));
    public static readonly BindableProperty FormattedTextProperty = BP.Of<Label>(nameof(FormattedText), typeof(FormattedString), changed: Layout.Reparent);
    public static readonly BindableProperty TextColorProperty = BP.Of<Label>(nameof(TextColor), typeof(Color), Color.Default);
    public static readonly BindableProperty FontSizeProperty = BP.Of<Label>(nameof(FontSize), typeof(double), 14.0);
    public static readonly BindableProperty FontAttributesProperty = BP.Of<Label>(nameof(FontAttributes), typeof(FontAttributes));
    public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Of<Label>(nameof(HorizontalTextAlignment), typeof(TextAlignment));
    public static readonly BindableProperty VerticalTextAlignmentProperty = BP.Of<Label>(nameof(VerticalTextAlignment), typeof(TextAlignment));

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public FormattedString FormattedText { get => (FormattedString)GetValue(FormattedTextProperty); set => SetValue(FormattedTextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
    public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
    public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
    internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Append(FormattedText);
}

[ContentProperty(nameof(Spans))]
public class FormattedString : Element
{
    public FormattedString() => Spans = new ElementCollection<Span>(this);
    public IList<Span> Spans { get; }
    internal override IEnumerable<Element> LogicalChildren => Spans;
    public override string ToString() => string.Concat(Spans.Select(s => s.Text));
    public static implicit operator FormattedString(string text) => new FormattedString { Spans = { new Span { Text = text } } };
}

[ContentProperty(nameof(Text))]
public class Span : Element
{
    public static readonly BindableProperty TextProperty = BP.Of<Span>(nameof(Text), typeof(string));
    public static readonly BindableProperty TextColorProperty = BP.Of<Span>(nameof(TextColor), typeof(Color), Color.Default);
    public static readonly BindableProperty FontSizeProperty = BP.Of<Span>(nameof(FontSize), typeof(double), 14.0);
    public static readonly BindableProperty FontAttributesProperty = BP.Of<Span>(nameof(FontAttributes), typeof(FontAttributes));

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
}

public class InputView : View
{
    public static readonly BindableProperty TextProperty = BP.Of<InputView>(nameof(Text), typeof(string), null, BindingMode.TwoWay,
        (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
    public static readonly BindableProperty PlaceholderProperty = BP.Of<InputView>(nameof(Placeholder), typeof(string));
    public static readonly BindableProperty PlaceholderColorProperty = BP.Of<InputView>(nameof(PlaceholderColor), typeof(Color), Color.Default);
    public static readonly BindableProperty TextColorProperty = BP.Of<InputView>(nameof(TextColor), typeof(Color), Color.Default);
    public static readonly BindableProperty FontSizeProperty = BP.Of<InputView>(nameof(FontSize), typeof(double), 14.0);
    public static readonly BindableProperty KeyboardProperty = BP.Of<InputView>(nameof(Keyboard), typeof(Keyboard), Keyboard.Default);

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
    public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
    public event EventHandler<TextChangedEventArgs> TextChanged;
}

public class TextChangedEventArgs(string oldTextValue, string newTextValue) : EventArgs
{
    public string OldTextValue { get; } = oldTextValue;
    public string NewTextValue { get; } = newTextValue;
}

public class Entry : InputView
{
    public static readonly BindableProperty IsPasswordProperty = BP.Of<Entry>(nameof(IsPassword), typeof(bool), false);
    public static readonly BindableProperty ReturnTypeProperty = BP.Of<Entry>(nameof(ReturnType), typeof(ReturnType));
    public static readonly BindableProperty ReturnCommandProperty = BP.Of<Entry>(nameof(ReturnCommand), typeof(ICommand));
    public static readonly BindableProperty CursorPositionProperty = BP.Of<Entry>(nameof(CursorPosition), typeof(int), 0);

    public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
    public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }
    public ICommand ReturnCommand { get => (ICommand)GetValue(ReturnCommandProperty); set => SetValue(ReturnCommandProperty, value); }
    public int CursorPosition { get => (int)GetValue(CursorPositionProperty); set => SetValue(CursorPositionProperty, value); }
    public event EventHandler Completed;

    /// <summary>The user pressed the return key.</summary>
    public void SendCompleted()
    {
        if (!IsEnabled)
            return;
        Completed?.Invoke(this, EventArgs.Empty);
        // The command gets null as its parameter here, whereas Xamarin.Forms passes the entry's
        // ReturnCommandParameter.
        BP.Execute(ReturnCommand, null);
    }
}

public class Editor : InputView
{
    public event EventHandler Completed;
    public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
}

public class Button : View
{
    public static readonly BindableProperty TextProperty = BP.Of<Button>(nameof(Text), typeof(string));
    public static readonly BindableProperty TextColorProperty = BP.Of<Button>(nameof(TextColor), typeof(Color), Color.Default);
    public static readonly BindableProperty FontSizeProperty = BP.Of<Button>(nameof(FontSize), typeof(double), 14.0);
    public static readonly BindableProperty BorderColorProperty = BP.Of<Button>(nameof(BorderColor), typeof(Color), Color.Default);
    public static readonly BindableProperty BorderWidthProperty = BP.Of<Button>(nameof(BorderWidth), typeof(double), -1.0);
    public static readonly BindableProperty CornerRadiusProperty = BP.Of<Button>(nameof(CornerRadius), typeof(int), -1);
    public static readonly BindableProperty ImageSourceProperty = BP.Of<Button>(nameof(ImageSource), typeof(ImageSource));
    public static readonly BindableProperty ContentLayoutProperty = BP.Of<Button>(nameof(ContentLayout), typeof(ButtonContentLayout),
        new ButtonContentLayout(ButtonContentLayout.ImagePosition.Left, 10));
    public static readonly BindableProperty CommandProperty = BP.Of<Button>(nameof(Command), typeof(ICommand), changed: BP.CommandChanged);
    public static readonly BindableProperty CommandParameterProperty = BP.Of<Button>(nameof(CommandParameter), typeof(object),
        changed: (b, o, n) => ((Button)b).RefreshIsEnabled());

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
    public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
    public ButtonContentLayout ContentLayout { get => (ButtonContentLayout)GetValue(ContentLayoutProperty); set => SetValue(ContentLayoutProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    protected override bool IsEnabledCore => Command?.CanExecute(CommandParameter) ?? true;

    public event EventHandler Clicked;
    public event EventHandler Pressed;
    public event EventHandler Released;

    public void SendClicked()
    {
        if (!IsEnabled)
            return;
        BP.Execute(Command, CommandParameter);
        Clicked?.Invoke(this, EventArgs.Empty);
    }

    public void SendPressed() => Pressed?.Invoke(this, EventArgs.Empty);
    public void SendReleased() => Released?.Invoke(this, EventArgs.Empty);

    public sealed class ButtonContentLayout
    {
        public enum ImagePosition { Left, Top, Right, Bottom }

        public ButtonContentLayout(ImagePosition position, double spacing)
        {
            Position = position;
            Spacing = spacing;
        }

        public ImagePosition Position { get; }
        public double Spacing { get; }

        internal static ButtonContentLayout Parse(string s)
        {
            var parts = s.Split(',');
            return new ButtonContentLayout((ImagePosition)Enum.Parse(typeof(ImagePosition), parts[0].Trim(), true),
                parts.Length > 1 ? double.Parse(parts[1], CultureInfo.InvariantCulture) : 10);
        }
    }
}

public class Image : View
{
    public static readonly BindableProperty SourceProperty = BP.Of<Image>(nameof(Source), typeof(ImageSource));
    public static readonly BindableProperty AspectProperty = BP.Of<Image>(nameof(Aspect), typeof(Aspect), Aspect.AspectFit);

    public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
}

public abstract class ImageSource : Element
{
    public static ImageSource FromFile(string file) => new FileImageSource { File = file };
    public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };
    public static implicit operator ImageSource(string source) => source == null ? null : Parse(source);
    public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);
    public virtual bool IsEmpty => false;

    /// <summary>
    /// Only absolute URIs whose scheme starts with "http" become a UriImageSource in this stub, and
    /// every other string becomes a FileImageSource. Xamarin.Forms instead treats any absolute URI
    /// whose scheme is not "file" as a UriImageSource.
    /// </summary>
    internal static ImageSource Parse(string s) =>
        Uri.TryCreate(s, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http") ? FromUri(uri) : FromFile(s);
}

public sealed class FileImageSource : ImageSource
{
    public string File { get; set; }
    public override bool IsEmpty => string.IsNullOrEmpty(File);
    public override string ToString() => File;
    public override bool Equals(object obj) => obj is FileImageSource f && f.File == File;
    public override int GetHashCode() => File?.GetHashCode() ?? 0;
    public static implicit operator FileImageSource(string file) => new FileImageSource { File = file };
}

public sealed class UriImageSource : ImageSource
{
    public Uri Uri { get; set; }
    public override string ToString() => Uri?.ToString();
}

public class Switch : View
{
    public static readonly BindableProperty IsToggledProperty = BP.Of<Switch>(nameof(IsToggled), typeof(bool), false, BindingMode.TwoWay,
        (b, o, n) => ((Switch)b).Toggled?.Invoke(b, new ToggledEventArgs((bool)n)));

    public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
    public event EventHandler<ToggledEventArgs> Toggled;
}

public class ToggledEventArgs(bool value) : EventArgs
{
    public bool Value { get; } = value;
}

public class BoxView : View
{
    public static readonly BindableProperty ColorProperty = BP.Of<BoxView>(nameof(Color), typeof(Color), Color.Default);

    public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
}

public class ActivityIndicator : View
{
    public static readonly BindableProperty IsRunningProperty = BP.Of<ActivityIndicator>(nameof(IsRunning), typeof(bool), false);
    public static readonly BindableProperty ColorProperty = BP.Of<ActivityIndicator>(nameof(Color), typeof(Color), Color.Default);

    public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
    public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
}

public class DataTemplate
{
    public DataTemplate() { }
    public DataTemplate(Type type) => LoadTemplate = () => Activator.CreateInstance(type);
    public DataTemplate(Func<object> loadTemplate) => LoadTemplate = loadTemplate;

    /// <summary>Makes the content anew for each use (the XAML loader sets it for a &lt;DataTemplate&gt;).</summary>
    public Func<object> LoadTemplate { get; set; }
    public object CreateContent() => LoadTemplate?.Invoke();
}

public abstract class DataTemplateSelector : DataTemplate
{
    public DataTemplate SelectTemplate(object item, BindableObject container) => OnSelectTemplate(item, container);
    protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
}

public interface ITemplatedItemsList<TItem> : IReadOnlyList<TItem>, INotifyCollectionChanged where TItem : BindableObject { }

sealed class TemplatedItemsList : ObservableCollection<Cell>, ITemplatedItemsList<Cell> { }

public class Cell : Element
{
    public static readonly BindableProperty IsEnabledProperty = BP.Of<Cell>(nameof(IsEnabled), typeof(bool), true);

    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
    public double Height { get; set; } = -1;
    public event EventHandler Tapped;

    protected internal virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);
    /// <summary>
    /// The body is empty, so nothing is re-measured. In Xamarin.Forms this call asks the list view
    /// to resize the cell's row.
    /// </summary>
    public void ForceUpdateSize() { }
}

[ContentProperty(nameof(View))]
public class ViewCell : Cell
{
    View view;

    public View View
    {
        get => view;
        set
        {
            Layout.Reparent(this, view, value);
            view = value;
        }
    }

    internal override IEnumerable<Element> LogicalChildren => new Element[] { view };
}

public class TextCell : Cell
{
    public static readonly BindableProperty TextProperty = BP.Of<TextCell>(nameof(Text), typeof(string));
    public static readonly BindableProperty DetailProperty = BP.Of<TextCell>(nameof(Detail), typeof(string));

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
}

/// <summary>Realizes one cell per item: the template's content with the item as binding context.</summary>
public class ListView : View
{
    public static readonly BindableProperty ItemsSourceProperty = BP.Of<ListView>(nameof(ItemsSource), typeof(IEnumerable),
        changed: (b, o, n) => ((ListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
    public static readonly BindableProperty ItemTemplateProperty = BP.Of<ListView>(nameof(ItemTemplate), typeof(DataTemplate),
        changed: (b, o, n) => ((ListView)b).Realize());
    public static readonly BindableProperty SelectedItemProperty = BP.Of<ListView>(nameof(SelectedItem), typeof(object), null, BindingMode.TwoWay,
        (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n, ((ListView)b).IndexOf(n))));
    public static readonly BindableProperty SelectionModeProperty = BP.Of<ListView>(nameof(SelectionMode), typeof(ListViewSelectionMode), ListViewSelectionMode.Single);
    public static readonly BindableProperty HasUnevenRowsProperty = BP.Of<ListView>(nameof(HasUnevenRows), typeof(bool), false);
    public static readonly BindableProperty RowHeightProperty = BP.Of<ListView>(nameof(RowHeight), typeof(int), -1);
    public static readonly BindableProperty SeparatorVisibilityProperty = BP.Of<ListView>(nameof(SeparatorVisibility), typeof(SeparatorVisibility));
    public static readonly BindableProperty IsPullToRefreshEnabledProperty = BP.Of<ListView>(nameof(IsPullToRefreshEnabled), typeof(bool), false);
    public static readonly BindableProperty RefreshCommandProperty = BP.Of<ListView>(nameof(RefreshCommand), typeof(ICommand));
    public static readonly BindableProperty IsRefreshingProperty = BP.Of<ListView>(nameof(IsRefreshing), typeof(bool), false, BindingMode.TwoWay);
    readonly TemplatedItemsList cells = new TemplatedItemsList();

    public ListView() { }
    public ListView(ListViewCachingStrategy strategy) => CachingStrategy = strategy;

    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
    public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
    public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
    public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
    public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
    public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
    public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
    public ListViewCachingStrategy CachingStrategy { get; set; }
    public ITemplatedItemsList<Cell> TemplatedItems => cells;
    internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(cells);

    public event EventHandler<ItemTappedEventArgs> ItemTapped;
    public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
    public event EventHandler Refreshing;

    /// <summary>The user tapped the row: it is selected, then tapped.</summary>
    public void NotifyRowTapped(int index)
    {
        var cell = cells[index];
        if (!cell.IsEnabled)
            return;
        var item = cell.BindingContext;
        if (SelectionMode != ListViewSelectionMode.None)
            SelectedItem = item;
        cell.OnTapped();
        ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
    }

    /// <summary>Pull to refresh.</summary>
    public void BeginRefresh()
    {
        IsRefreshing = true;
        Refreshing?.Invoke(this, EventArgs.Empty);
        BP.Execute(RefreshCommand, null);
    }

    public void EndRefresh() => IsRefreshing = false;

    void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        if (oldValue is INotifyCollectionChanged o)
            o.CollectionChanged -= OnCollectionChanged;
        if (newValue is INotifyCollectionChanged n)
            n.CollectionChanged += OnCollectionChanged;
        Realize();
    }

    void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Realize();

    int IndexOf(object item) => cells.Select(c => c.BindingContext).ToList().IndexOf(item);

    /// <summary>
    /// Every change of the source, template or collection throws away all cells and builds new ones
    /// for every item. Cells are therefore not kept or reused across changes, unlike the
    /// incremental updates in Xamarin.Forms.
    /// </summary>
    void Realize()
    {
        foreach (var c in cells)
            c.Parent = null;
        cells.Clear();
        if (ItemsSource == null)
            return;
        foreach (var item in ItemsSource.Cast<object>().ToList())
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var content = template?.CreateContent();
            // Template content that is a View is wrapped in a ViewCell here. Xamarin.Forms
            // requires the template to produce a Cell and fails otherwise.
            var cell = content as Cell ?? (content is View v ? new ViewCell { View = v } : new TextCell { Text = item?.ToString() });
            cell.BindingContext = item;
            cell.Parent = this;
            cells.Add(cell);
        }
    }
}

public class ItemTappedEventArgs(object group, object item, int itemIndex) : EventArgs
{
    public object Group { get; } = group;
    public object Item { get; } = item;
    public int ItemIndex { get; } = itemIndex;
}

public class SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) : EventArgs
{
    public object SelectedItem { get; } = selectedItem;
    public int SelectedItemIndex { get; } = selectedItemIndex;
}

public class MenuItem : Element
{
    public static readonly BindableProperty TextProperty = BP.Of<MenuItem>(nameof(Text), typeof(string));
    public static readonly BindableProperty IconImageSourceProperty = BP.Of<MenuItem>(nameof(IconImageSource), typeof(ImageSource));
    public static readonly BindableProperty CommandProperty = BP.Of<MenuItem>(nameof(Command), typeof(ICommand));
    public static readonly BindableProperty CommandParameterProperty = BP.Of<MenuItem>(nameof(CommandParameter), typeof(object));
    public static readonly BindableProperty IsEnabledProperty = BP.Of<MenuItem>(nameof(IsEnabled), typeof(bool), true);

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
    public event EventHandler Clicked;

    /// <summary>The user chose the item.</summary>
    public void Activate()
    {
        if (!IsEnabled || Command?.CanExecute(CommandParameter) == false)
            return;
        Command?.Execute(CommandParameter);
        Clicked?.Invoke(this, EventArgs.Empty);
    }
}

public class ToolbarItem : MenuItem
{
    public ToolbarItem() { }

    public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
    {
        Text = name;
        IconImageSource = icon;
        // A null action is ignored here, while Xamarin.Forms throws ArgumentNullException for it.
        if (activated != null)
            Clicked += (s, e) => activated();
        Order = order;
        Priority = priority;
    }

    public ToolbarItemOrder Order { get; set; }
    public int Priority { get; set; }
}

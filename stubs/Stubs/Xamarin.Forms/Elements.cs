// Stands in for Xamarin.Forms (not served here), written from GalmeLio's callers:
// the element tree, name scopes, resources, styles, triggers, behaviors, effects, gestures, animations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms;

/// <summary>
/// A minimal element tree. Setting Parent passes the binding context down and looks up an implicit
/// style. Element and attached collections adopt or attach their items, styles and triggers push
/// setter values, and effects are resolved from assembly attributes. No renderer, layout pass or
/// animation runs here, so sizes copy the requested ones and animations jump straight to their end.
/// </summary>
public class Element : BindableObject
{
    Element parent;

    public Element() => Effects = new ElementCollection<Effect>(this);

    public Element Parent
    {
        get => parent;
        set
        {
            if (parent == value)
                return;
            parent = value;
            if (value != null)
                SetInheritedBindingContext(this, value.BindingContext);
            OnParentSet();
            OnPropertyChanged();
        }
    }

    public string StyleId { get; set; }
    public string AutomationId { get; set; }
    public IList<Effect> Effects { get; }

    protected virtual void OnParentSet() { }

    /// <summary>The children that inherit the binding context (content, children, cells, toolbar items...).</summary>
    internal virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();
    internal override IEnumerable<BindableObject> ContextChildren => LogicalChildren.Where(c => c != null);

    /// <summary>Looks the name up in the nearest name scope (the one of the XAML that built this element or its ancestor).</summary>
    public object FindByName(string name)
    {
        for (Element e = this; e != null; e = e.Parent)
            if (NameScope.GetNameScope(e) is INameScope scope)
                return scope.FindByName(name);
        return null;
    }

    /// <summary>Resources up the tree, then the application's.</summary>
    internal bool TryFindResource(string key, out object value)
    {
        for (Element e = this; e != null; e = e.Parent)
        {
            var rd = e is VisualElement ve ? ve.resources : (e as Application)?.resources;
            if (rd != null && rd.TryGetValue(key, out value))
                return true;
        }
        value = null;
        return Application.Current?.resources?.TryGetValue(key, out value) == true;
    }
}

public static class NameScopeExtensions
{
    public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
}

/// <summary>A collection that makes its items children of its owner.</summary>
sealed class ElementCollection<T> : ObservableCollection<T>
{
    readonly Element owner;
    internal ElementCollection(Element owner) => this.owner = owner;

    protected override void InsertItem(int index, T item)
    {
        base.InsertItem(index, item);
        Adopt(item, owner);
    }

    protected override void SetItem(int index, T item)
    {
        Adopt(this[index], null);
        base.SetItem(index, item);
        Adopt(item, owner);
    }

    protected override void RemoveItem(int index)
    {
        var item = this[index];
        base.RemoveItem(index);
        Adopt(item, null);
    }

    protected override void ClearItems()
    {
        var items = this.ToList();
        base.ClearItems();
        items.ForEach(i => Adopt(i, null));
    }

    static void Adopt(T item, Element parent)
    {
        if (item is Element e)
            e.Parent = parent;
        if (item is Effect fx)
            fx.Element = parent;
    }
}

public class VisualElement : Element
{
    public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
    public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true,
        coerceValue: (b, v) => (((VisualElement)b).requestedEnabled = (bool)v) && ((VisualElement)b).IsEnabledCore);
    public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1.0);
    public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
    public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1.0);
    public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1.0);
    public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0.0);
    public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0.0);
    public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1.0);
    public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
    public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(double), typeof(VisualElement), -1.0);
    public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(double), typeof(VisualElement), -1.0);
    public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement),
        propertyChanged: (b, o, n) => { ((Style)o)?.Unapply(b); ((Style)n)?.Apply(b); });

    static WeakReference<VisualElement> focused;
    bool requestedEnabled = true;
    Style implicitStyle;
    internal ResourceDictionary resources;

    public VisualElement()
    {
        Behaviors = new AttachedCollection<Behavior>(this);
        Triggers = new AttachedCollection<TriggerBase>(this);
    }

    public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
    public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
    public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
    public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
    public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
    public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
    public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
    public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
    public bool IsFocused => (bool)GetValue(IsFocusedProperty);
    /// <summary>No layout pass here: the size is the one requested (-1 when none).</summary>
    public double Width => (double)GetValue(WidthProperty);
    public double Height => (double)GetValue(HeightProperty);
    public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
    public IList<Behavior> Behaviors { get; }
    public IList<TriggerBase> Triggers { get; }
    public ResourceDictionary Resources { get => resources ??= new ResourceDictionary(); set => resources = value; }

    public INavigation Navigation
    {
        get
        {
            for (Element e = this; e != null; e = e.Parent)
                if (e is Page p)
                    return p.PageNavigation;
            return null;
        }
    }

    public event EventHandler<FocusEventArgs> Focused;
    public event EventHandler<FocusEventArgs> Unfocused;
    public event EventHandler SizeChanged;

    /// <summary>Whether the element's own state lets it be enabled (a button's command).</summary>
    protected virtual bool IsEnabledCore => true;
    internal void RefreshIsEnabled() => SetValueCore(IsEnabledProperty, requestedEnabled);
    internal void OnCanExecuteChanged(object sender, EventArgs e) => RefreshIsEnabled();

    public bool Focus()
    {
        if (IsFocused)
            return true;
        if (focused != null && focused.TryGetTarget(out var other) && other != this)
            other.Unfocus();
        focused = new WeakReference<VisualElement>(this);
        SetValueCore(IsFocusedProperty, true);
        Focused?.Invoke(this, new FocusEventArgs(this, true));
        return true;
    }

    public void Unfocus()
    {
        if (!IsFocused)
            return;
        SetValueCore(IsFocusedProperty, false);
        Unfocused?.Invoke(this, new FocusEventArgs(this, false));
    }

    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        // Xamarin.Forms sets Width and Height from its layout pass. This stub instead copies
        // WidthRequest and HeightRequest into them, and raises SizeChanged, whenever either
        // request changes.
        if (propertyName == nameof(WidthRequest) || propertyName == nameof(HeightRequest))
        {
            SetValueCore(WidthProperty, WidthRequest);
            SetValueCore(HeightProperty, HeightRequest);
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    protected override void OnParentSet()
    {
        base.OnParentSet();
        // Only a style keyed by the element's exact type name is found, and ApplyToDerivedTypes is
        // never read. Xamarin.Forms also applies an implicit style of a base type when that style
        // sets ApplyToDerivedTypes. Here the implicit style is applied at most once, on the first
        // parent that finds it.
        if (Style == null && implicitStyle == null && Parent != null && TryFindResource(GetType().FullName, out var s) && s is Style style)
            (implicitStyle = style).Apply(this);
    }
}

public class FocusEventArgs(VisualElement visualElement, bool isFocused) : EventArgs
{
    public VisualElement VisualElement { get; } = visualElement;
    public bool IsFocused { get; } = isFocused;
}

public class View : VisualElement
{
    public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
    public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
    public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

    public View() => GestureRecognizers = new ElementCollection<IGestureRecognizer>(this);

    public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
    public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
    public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
    public IList<IGestureRecognizer> GestureRecognizers { get; }
    internal override IEnumerable<Element> LogicalChildren => GestureRecognizers.OfType<Element>();
}

public sealed class ResourceDictionary : Dictionary<string, object>
{
    /// <summary>A style without a key is implicit: it applies to the elements of its target type.</summary>
    public void Add(Style style) => this[style.TargetType.FullName] = style;
}

[ContentProperty(nameof(Setters))]
public sealed class Style
{
    public Style() { }
    public Style(Type targetType) => TargetType = targetType;

    public Type TargetType { get; set; }
    public Style BasedOn { get; set; }
    public bool ApplyToDerivedTypes { get; set; }
    public IList<Setter> Setters { get; } = new List<Setter>();

    internal void Apply(BindableObject target)
    {
        BasedOn?.Apply(target);
        foreach (var s in Setters)
            s.Apply(target, true);
    }

    internal void Unapply(BindableObject target)
    {
        foreach (var s in Setters)
            s.Unapply(target, true);
        BasedOn?.Unapply(target);
    }
}

[ContentProperty(nameof(Value))]
public sealed class Setter
{
    readonly ConditionalWeakTable<BindableObject, object> saved = new ConditionalWeakTable<BindableObject, object>();

    public BindableProperty Property { get; set; }
    public object Value { get; set; }

    /// <summary>A style's setter gives way to local values; a trigger's wins and keeps the value it replaced.</summary>
    internal void Apply(BindableObject target, bool fromStyle)
    {
        if (Value is BindingBase binding)
        {
            target.SetBinding(Property, binding);
            return;
        }
        if (!fromStyle)
        {
            saved.Remove(target);
            saved.Add(target, target.GetValue(Property));
        }
        target.SetValueCore(Property, Conv.To(Value, Property.ReturnType), fromStyle);
    }

    internal void Unapply(BindableObject target, bool fromStyle)
    {
        if (Value is BindingBase)
            target.RemoveBinding(Property);
        else if (fromStyle)
            target.ClearValueCore(Property, true);
        else if (saved.TryGetValue(target, out var old))
            target.SetValueCore(Property, old);
    }
}

public interface IAttachedObject
{
    void AttachTo(BindableObject bindable);
    void DetachFrom(BindableObject bindable);
}

sealed class AttachedCollection<T> : Collection<T> where T : IAttachedObject
{
    readonly BindableObject owner;
    internal AttachedCollection(BindableObject owner) => this.owner = owner;

    protected override void InsertItem(int index, T item)
    {
        base.InsertItem(index, item);
        item.AttachTo(owner);
    }

    protected override void RemoveItem(int index)
    {
        var item = this[index];
        base.RemoveItem(index);
        item.DetachFrom(owner);
    }

    protected override void SetItem(int index, T item)
    {
        RemoveItem(index);
        InsertItem(index, item);
    }

    protected override void ClearItems()
    {
        while (Count > 0)
            RemoveItem(Count - 1);
    }
}

[ContentProperty(nameof(Setters))]
public abstract class TriggerBase : BindableObject, IAttachedObject
{
    readonly Dictionary<BindableObject, bool> active = new Dictionary<BindableObject, bool>();
    internal readonly Dictionary<BindableObject, Action> detach = new Dictionary<BindableObject, Action>();

    public Type TargetType { get; set; }
    public IList<Setter> Setters { get; } = new List<Setter>();

    void IAttachedObject.AttachTo(BindableObject bindable)
    {
        active[bindable] = false;
        OnAttached(bindable);
    }

    void IAttachedObject.DetachFrom(BindableObject bindable)
    {
        if (detach.TryGetValue(bindable, out var d))
            d();
        detach.Remove(bindable);
        Evaluate(bindable, false);
        active.Remove(bindable);
    }

    internal abstract void OnAttached(BindableObject bindable);

    internal void Evaluate(BindableObject target, bool on)
    {
        if (!active.TryGetValue(target, out var was) || was == on)
            return;
        active[target] = on;
        foreach (var s in on ? Setters : Setters.Reverse())
            if (on) s.Apply(target, false);
            else s.Unapply(target, false);
    }

    /// <summary>XAML gives the value as text: it matches the actual value converted to the value's type.</summary>
    internal static bool Matches(object actual, object expected)
    {
        if (Equals(actual, expected))
            return true;
        if (actual == null || expected == null)
            return false;
        if (expected is string s)
            return Conv.TryTo(s, actual.GetType(), out var c) && Equals(actual, c) || string.Equals(actual.ToString(), s, StringComparison.OrdinalIgnoreCase);
        return Conv.TryTo(expected, actual.GetType(), out var e) && Equals(actual, e);
    }
}

public sealed class Trigger : TriggerBase
{
    public Trigger(Type targetType) => TargetType = targetType;
    public Trigger() { }

    public BindableProperty Property { get; set; }
    public object Value { get; set; }

    internal override void OnAttached(BindableObject bindable)
    {
        PropertyChangedEventHandler h = (s, e) =>
        {
            if (e.PropertyName == Property.PropertyName)
                Evaluate(bindable, Matches(bindable.GetValue(Property), Value));
        };
        bindable.PropertyChanged += h;
        detach[bindable] = () => bindable.PropertyChanged -= h;
        Evaluate(bindable, Matches(bindable.GetValue(Property), Value));
    }
}

public sealed class DataTrigger : TriggerBase
{
    public DataTrigger(Type targetType) => TargetType = targetType;
    public DataTrigger() { }

    public BindingBase Binding { get; set; }
    public object Value { get; set; }

    internal override void OnAttached(BindableObject bindable)
    {
        var probe = new Probe(v => Evaluate(bindable, Matches(v, Value)));
        EventHandler h = (s, e) => probe.BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += h;
        detach[bindable] = () => { bindable.BindingContextChanged -= h; probe.RemoveBinding(Probe.ValueProperty); };
        probe.BindingContext = bindable.BindingContext;
        probe.SetBinding(Probe.ValueProperty, Binding);
        Evaluate(bindable, Matches(probe.GetValue(Probe.ValueProperty), Value));
    }

    /// <summary>Holds the bound value of the trigger for one target.</summary>
    sealed class Probe : BindableObject
    {
        internal static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(object), typeof(Probe),
            propertyChanged: (b, o, n) => ((Probe)b).changed(n));
        readonly Action<object> changed;
        internal Probe(Action<object> changed) => this.changed = changed;
    }
}

public abstract class Behavior : BindableObject, IAttachedObject
{
    protected Behavior() : this(typeof(BindableObject)) { }
    internal Behavior(Type associatedType) => AssociatedType = associatedType;

    protected Type AssociatedType { get; }

    void IAttachedObject.AttachTo(BindableObject bindable) => OnAttachedTo(bindable);
    void IAttachedObject.DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);
    protected virtual void OnAttachedTo(BindableObject bindable) { }
    protected virtual void OnDetachingFrom(BindableObject bindable) { }
}

public abstract class Behavior<T> : Behavior where T : BindableObject
{
    protected Behavior() : base(typeof(T)) { }

    protected override void OnAttachedTo(BindableObject bindable)
    {
        base.OnAttachedTo(bindable);
        OnAttachedTo((T)bindable);
    }

    protected override void OnDetachingFrom(BindableObject bindable)
    {
        OnDetachingFrom((T)bindable);
        base.OnDetachingFrom(bindable);
    }

    protected virtual void OnAttachedTo(T bindable) { }
    protected virtual void OnDetachingFrom(T bindable) { }
}

/// <summary>An effect: the platform (the Android stand-in) sets its control and calls SendAttached.</summary>
public abstract class Effect
{
    static Dictionary<string, Type> exported;
    Element element;

    public string ResolveId { get; private set; }
    public bool IsAttached { get; private set; }

    public Element Element
    {
        get => element;
        set
        {
            element = value;
            if (this is RoutingEffect r && r.Inner != null)
                r.Inner.Element = value;
        }
    }

    protected abstract void OnAttached();
    protected abstract void OnDetached();

    public void SendAttached()
    {
        if (IsAttached)
            return;
        OnAttached();
        IsAttached = true;
    }

    public void SendDetached()
    {
        if (!IsAttached)
            return;
        OnDetached();
        IsAttached = false;
    }

    /// <summary>The effect that an assembly exports as "ResolutionGroupName.ExportEffect name".</summary>
    public static Effect Resolve(string name)
    {
        if (exported == null)
        {
            exported = new Dictionary<string, Type>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var group = asm.GetCustomAttributes(typeof(ResolutionGroupNameAttribute), false).Cast<ResolutionGroupNameAttribute>().FirstOrDefault()?.ShortName;
                foreach (ExportEffectAttribute e in asm.GetCustomAttributes(typeof(ExportEffectAttribute), false))
                    exported[group + "." + e.Id] = e.Type;
            }
        }
        var fx = exported.TryGetValue(name, out var t) ? (Effect)Activator.CreateInstance(t) : new NullEffect();
        fx.ResolveId = name;
        return fx;
    }

    sealed class NullEffect : Effect
    {
        protected override void OnAttached() { }
        protected override void OnDetached() { }
    }
}

public class RoutingEffect : Effect
{
    protected RoutingEffect(string effectId) => Inner = Resolve(effectId);

    /// <summary>The platform's effect that this one stands for.</summary>
    public Effect Inner { get; }

    protected override void OnAttached() => Inner.SendAttached();
    protected override void OnDetached() => Inner.SendDetached();
}

public class PlatformEffect<TContainer, TControl> : Effect where TContainer : class where TControl : class
{
    public TContainer Container { get; set; }
    public TControl Control { get; set; }
    protected override void OnAttached() { }
    protected override void OnDetached() { }
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class ExportEffectAttribute(Type effectType, string uniqueName) : Attribute
{
    internal Type Type { get; } = effectType;
    internal string Id { get; } = uniqueName;
}

[AttributeUsage(AttributeTargets.Assembly)]
public sealed class ResolutionGroupNameAttribute(string name) : Attribute
{
    internal string ShortName { get; } = name;
}

public interface IGestureRecognizer : INotifyPropertyChanged { }

public class GestureRecognizer : Element, IGestureRecognizer { }

public sealed class TapGestureRecognizer : GestureRecognizer
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));
    public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);
    readonly Action<View, object> callback;

    public TapGestureRecognizer() { }
    public TapGestureRecognizer(Action<View, object> tappedCallback) => callback = tappedCallback;

    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }
    public event EventHandler Tapped;

    /// <summary>A tap on the view that holds this recognizer (the host calls it).</summary>
    public void SendTapped(View sender)
    {
        var parameter = CommandParameter;
        callback?.Invoke(sender, parameter);
        if (Command?.CanExecute(parameter) == true)
            Command.Execute(parameter);
        Tapped?.Invoke(sender, new TappedEventArgs(parameter));
    }
}

public class TappedEventArgs(object parameter) : EventArgs
{
    public object Parameter { get; } = parameter;
}

/// <summary>Animations complete at once: the final value is set and the task is done (not cancelled).</summary>
public static class ViewExtensions
{
    /// <summary>
    /// The length and easing arguments are ignored. In Xamarin.Forms the value moves over length
    /// milliseconds along the easing curve, and the task finishes only when the animation ends.
    /// </summary>
    public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null)
    {
        view.TranslationX = x;
        view.TranslationY = y;
        return Task.FromResult(false);
    }

    public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
    {
        view.Opacity = opacity;
        return Task.FromResult(false);
    }

    public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
    {
        view.Scale = scale;
        return Task.FromResult(false);
    }

}

// Stands in for Xamarin.Forms (not served here), written from GalmeLio's callers:
// bindable objects and properties, bindings, value conversion, commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Xamarin.Forms;

public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

public sealed class BindableProperty
{
    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
    public delegate object CoerceValueDelegate(BindableObject bindable, object value);
    public delegate object CreateDefaultValueDelegate(BindableObject bindable);

    public string PropertyName { get; private set; }
    public Type ReturnType { get; private set; }
    public Type DeclaringType { get; private set; }
    public object DefaultValue { get; private set; }
    public BindingMode DefaultBindingMode { get; private set; }
    public bool IsAttached { get; private set; }
    internal BindingPropertyChangedDelegate Changed;
    internal ValidateValueDelegate Validate;
    internal CoerceValueDelegate Coerce;
    internal CreateDefaultValueDelegate DefaultCreator;

    public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
        BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
        BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangedDelegate propertyChanging = null,
        CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
    {
        if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
            defaultValue = Activator.CreateInstance(returnType);
        // The propertyChanging delegate is accepted but never called, and no PropertyChanging
        // event is raised anywhere, whereas Forms calls it before each change. A null name or
        // type, or a default value not of the return type, is not checked either, where Forms'
        // Create throws.
        return new BindableProperty
        {
            PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType,
            DefaultValue = defaultValue, DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
            Validate = validateValue, Changed = propertyChanged, Coerce = coerceValue, DefaultCreator = defaultValueCreator,
        };
    }

    public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
        BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
        BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangedDelegate propertyChanging = null,
        CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
    {
        var p = Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
        p.IsAttached = true;
        return p;
    }

    public override string ToString() => DeclaringType?.Name + "." + PropertyName;
}

public abstract class BindableObject : INotifyPropertyChanged
{
    public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject),
        propertyChanged: (b, o, n) => b.BindingContextChangedCore());

    readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
    readonly Dictionary<BindableProperty, BindingExpression> bindings = new Dictionary<BindableProperty, BindingExpression>();
    readonly HashSet<BindableProperty> local = new HashSet<BindableProperty>(); // set by code, XAML or a binding (beats a style)
    internal object InheritedContext;

    public event PropertyChangedEventHandler PropertyChanged;
    public event EventHandler BindingContextChanged;

    public object BindingContext
    {
        get => GetValue(BindingContextProperty);
        set => SetValue(BindingContextProperty, value);
    }

    public object GetValue(BindableProperty property)
    {
        if (values.TryGetValue(property, out var v))
            return v;
        if (property.DefaultCreator != null)
            return values[property] = property.DefaultCreator(this);
        return property.DefaultValue;
    }

    public bool IsSet(BindableProperty property) => values.ContainsKey(property);

    /// <summary>A local value: drops a OneWay/OneTime binding of the property, a TwoWay one carries it to the source.</summary>
    public void SetValue(BindableProperty property, object value)
    {
        if (bindings.TryGetValue(property, out var b) && (b.Mode == BindingMode.OneWay || b.Mode == BindingMode.OneTime))
            RemoveBinding(property);
        local.Add(property);
        SetValueCore(property, value);
    }

    internal void SetValueFromBinding(BindableProperty property, object value)
    {
        local.Add(property);
        SetValueCore(property, value);
    }

    /// <summary>Sets without touching bindings; a style's value (fromStyle) gives way to a local one.</summary>
    internal void SetValueCore(BindableProperty property, object value, bool fromStyle = false)
    {
        if (fromStyle && local.Contains(property))
            return;
        // Here null for a plain value type becomes its default, and a value that cannot be
        // converted throws. Forms' SetValue instead logs a warning and leaves the property as it
        // was.
        value = Conv.To(value, property.ReturnType);
        if (property.Validate != null && !property.Validate(this, value))
            throw new ArgumentException($"Value is not valid for {property}");
        if (property.Coerce != null)
            value = property.Coerce(this, value);
        var old = GetValue(property);
        var same = Equals(old, value);
        values[property] = value;
        if (same)
            return;
        property.Changed?.Invoke(this, old, value);
        OnPropertyChanged(property.PropertyName);
        if (bindings.TryGetValue(property, out var b))
            b.TargetChanged();
    }

    public void ClearValue(BindableProperty property)
    {
        local.Remove(property);
        ClearValueCore(property);
    }

    internal void ClearValueCore(BindableProperty property, bool fromStyle = false)
    {
        if (fromStyle && local.Contains(property) || !values.ContainsKey(property))
            return;
        var old = values[property];
        values.Remove(property);
        var now = GetValue(property);
        if (Equals(old, now))
            return;
        property.Changed?.Invoke(this, old, now);
        OnPropertyChanged(property.PropertyName);
    }

    public void SetBinding(BindableProperty targetProperty, BindingBase binding)
    {
        RemoveBinding(targetProperty);
        // Only a Binding is accepted: any other BindingBase fails this cast with
        // InvalidCastException, while Forms applies its other binding kinds too.
        var expr = new BindingExpression(this, targetProperty, (Binding)binding);
        bindings[targetProperty] = expr;
        expr.Apply();
    }

    public void SetBinding(BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
        IValueConverter converter = null, string stringFormat = null) =>
        SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));

    public void RemoveBinding(BindableProperty property)
    {
        if (bindings.TryGetValue(property, out var b))
        {
            b.Detach();
            bindings.Remove(property);
        }
    }

    internal BindingBase GetBinding(BindableProperty property) => bindings.TryGetValue(property, out var b) ? b.Binding : null;

    /// <summary>Gives a child the context of its parent unless it has its own.</summary>
    public static void SetInheritedBindingContext(BindableObject bindable, object value)
    {
        bindable.InheritedContext = value;
        if (bindable.bindings.TryGetValue(BindingContextProperty, out var b))
            b.Apply();
        else if (!bindable.local.Contains(BindingContextProperty))
            bindable.SetValueCore(BindingContextProperty, value);
    }

    void BindingContextChangedCore()
    {
        foreach (var b in bindings.Values.ToList())
            if (b.Property != BindingContextProperty)
                b.Apply();
        foreach (var child in ContextChildren.ToList())
            SetInheritedBindingContext(child, BindingContext);
        OnBindingContextChanged();
    }

    internal virtual IEnumerable<BindableObject> ContextChildren => Enumerable.Empty<BindableObject>();

    protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

public interface IValueConverter
{
    object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
}

public abstract class BindingBase
{
    public BindingMode Mode { get; set; }
    public string StringFormat { get; set; }
    public object TargetNullValue { get; set; }
    public object FallbackValue { get; set; }
}

public sealed class Binding : BindingBase
{
    public Binding() { }

    public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
        object converterParameter = null, string stringFormat = null, object source = null)
    {
        // A null or blank path is accepted here and behaves as the source itself. Forms' Binding
        // constructor throws ArgumentNullException or ArgumentException for it.
        Path = path;
        Mode = mode;
        Converter = converter;
        ConverterParameter = converterParameter;
        StringFormat = stringFormat;
        Source = source;
    }

    public string Path { get; set; } = ".";
    public IValueConverter Converter { get; set; }
    public object ConverterParameter { get; set; }
    public object Source { get; set; }
}

/// <summary>One binding applied to one target: follows the dotted path through INotifyPropertyChanged sources.</summary>
sealed class BindingExpression
{
    readonly BindableObject target;
    internal readonly BindableProperty Property;
    internal readonly Binding Binding;
    internal readonly BindingMode Mode;
    readonly string[] parts;
    readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> subscriptions = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
    bool applying;

    internal BindingExpression(BindableObject target, BindableProperty property, Binding binding)
    {
        this.target = target;
        Property = property;
        Binding = binding;
        Mode = binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;
        // The path is split only at dots, so an indexer part such as Items[0], which Forms
        // resolves, is looked up as a property of that whole name and finds nothing.
        parts = (binding.Path ?? ".").Split('.').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
    }

    object Source => Binding.Source ?? (Property == BindableObject.BindingContextProperty ? target.InheritedContext : target.BindingContext);

    internal void Detach()
    {
        foreach (var (o, h) in subscriptions)
            o.PropertyChanged -= h;
        subscriptions.Clear();
    }

    internal void Apply()
    {
        Detach();
        if (Mode == BindingMode.OneWayToSource)
        {
            TargetChanged();
            return;
        }
        var ok = Resolve(Mode != BindingMode.OneTime, out var owner, out var member);
        object value;
        if (!ok)
            value = Binding.FallbackValue ?? Property.DefaultValue;
        else
        {
            // Here a last part that names no property reads as null, so TargetNullValue,
            // StringFormat and conversion still run. Forms treats it as a failed path and uses
            // FallbackValue or the property's default.
            value = member == null ? owner : Get(owner, member);
            if (Binding.Converter != null)
                value = Binding.Converter.Convert(value, Property.ReturnType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
            if (value == null && Binding.TargetNullValue != null)
                value = Binding.TargetNullValue;
            else if (Binding.StringFormat != null)
                value = string.Format(CultureInfo.CurrentUICulture, Binding.StringFormat, value);
        }
        if (!Conv.TryTo(value, Property.ReturnType, out value))
            return;
        applying = true;
        try { target.SetValueFromBinding(Property, value); }
        finally { applying = false; }
    }

    /// <summary>The target changed: a TwoWay or OneWayToSource binding writes the value back.</summary>
    internal void TargetChanged()
    {
        if (applying || (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource))
            return;
        if (!Resolve(false, out var owner, out var member) || member == null || owner == null)
            return;
        var value = target.GetValue(Property);
        var prop = Conv.FindProperty(owner.GetType(), member);
        if (prop == null || !prop.CanWrite)
            return;
        if (Binding.Converter != null)
            value = Binding.Converter.ConvertBack(value, prop.PropertyType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
        if (Conv.TryTo(value, prop.PropertyType, out value))
            prop.SetValue(owner, value);
    }

    /// <summary>Walks the path up to its last part: owner holds it (member null: the path is the source itself).</summary>
    bool Resolve(bool subscribe, out object owner, out string member)
    {
        owner = Source;
        member = null;
        if (parts.Length == 0)
            return true;
        for (var i = 0; i < parts.Length; i++)
        {
            if (owner == null)
                return false;
            if (subscribe && owner is INotifyPropertyChanged npc)
            {
                var name = parts[i];
                PropertyChangedEventHandler h = (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                        Apply();
                };
                // The source keeps this handler, and with it the target, alive until Detach runs,
                // whereas Forms subscribes through a weak proxy.
                npc.PropertyChanged += h;
                subscriptions.Add((npc, h));
            }
            if (i == parts.Length - 1)
                member = parts[i];
            else
                owner = Get(owner, parts[i]);
        }
        return true;
    }

    static object Get(object owner, string member) => Conv.FindProperty(owner.GetType(), member)?.GetValue(owner);
}

/// <summary>Conversions between values as Forms makes them: implicit operators, strings (XAML), IConvertible.</summary>
static class Conv
{
    internal static bool TryTo(object value, Type type, out object result)
    {
        try { result = To(value, type); return true; }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
        {
            System.Diagnostics.Debug.WriteLine($"Forms binding: cannot convert {value} to {type}: {e.Message}");
            result = null;
            return false;
        }
    }

    internal static object To(object value, Type type)
    {
        if (type == null || type == typeof(object))
            return value;
        var u = Nullable.GetUnderlyingType(type) ?? type;
        if (value == null)
            return type.IsValueType && u == type ? Activator.CreateInstance(type) : null;
        if (u.IsInstanceOfType(value))
            return value;
        var op = Implicit(value.GetType(), u);
        if (op != null)
            return op.Invoke(null, new[] { value });
        if (value is string s)
            return FromString(s, u);
        if (u == typeof(string))
            return System.Convert.ToString(value, CultureInfo.CurrentCulture);
        if (u.IsEnum)
            return Enum.ToObject(u, value);
        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(u))
            return System.Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
        throw new InvalidCastException($"Cannot convert {value.GetType()} to {type}");
    }

    static MethodInfo Implicit(Type from, Type to) =>
        from.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(to.GetMethods(BindingFlags.Public | BindingFlags.Static))
            .FirstOrDefault(m => m.Name == "op_Implicit" && to.IsAssignableFrom(m.ReturnType) && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));

    /// <summary>XAML's type conversion: enums (flags with commas), primitives, named sizes, and the Forms types' own Parse.</summary>
    internal static object FromString(string s, Type t)
    {
        if (t == typeof(string))
            return s;
        s = s.Trim();
        if (t.IsEnum)
            return Enum.ToObject(t, s.Split(',', '|').Select(p => System.Convert.ToInt64(Enum.Parse(t, p.Trim(), true))).Aggregate(0L, (a, b) => a | b));
        if (t == typeof(double) || t == typeof(float) || t == typeof(decimal))
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)
                ? System.Convert.ChangeType(d, t, CultureInfo.InvariantCulture)
                : System.Convert.ChangeType(Device.GetNamedSize((NamedSize)Enum.Parse(typeof(NamedSize), s, true), typeof(Label)), t);
        if (t == typeof(bool))
            return bool.Parse(s);
        if (t.IsPrimitive)
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        if (t == typeof(TimeSpan))
            return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
        if (t == typeof(Uri))
            return new Uri(s, UriKind.RelativeOrAbsolute);
        if (t.IsAssignableFrom(typeof(List<string>)))
            return s.Split(',').Select(p => p.Trim()).ToList();
        var parse = t.GetMethod("Parse", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(string) }, null);
        if (parse != null && t.IsAssignableFrom(parse.ReturnType))
            return parse.Invoke(null, new object[] { s });
        var converter = TypeDescriptor.GetConverter(t);
        if (converter.CanConvertFrom(typeof(string)))
            return converter.ConvertFromInvariantString(s);
        throw new InvalidCastException($"Cannot convert \"{s}\" to {t}");
    }

    /// <summary>The most derived public property of that name (a `new` property hides the base one).</summary>
    internal static PropertyInfo FindProperty(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (p != null)
                return p;
        }
        return null;
    }

    internal static BindableProperty FindBindable(Type t, string name) =>
        t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
}

public class Command : ICommand
{
    readonly Action<object> execute;
    readonly Func<object, bool> canExecute;

    public Command(Action<object> execute) : this(execute, null) { }
    /// <summary>
    /// Wrapping execute in a lambda lets the null check below pass, so a null action fails only
    /// when executed, and a null canExecute only when queried. Forms' constructors throw
    /// ArgumentNullException at once for either.
    /// </summary>
    public Command(Action execute) : this(o => execute(), null) { }
    public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute()) { }

    public Command(Action<object> execute, Func<object, bool> canExecute)
    {
        this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
        this.canExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter) => canExecute?.Invoke(parameter) ?? true;
    public void Execute(object parameter) => execute(parameter);
    public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}

public sealed class Command<T> : Command
{
    public Command(Action<T> execute) : base(o => execute(Arg(o))) { }
    public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => execute(Arg(o)), o => canExecute(Arg(o))) { }
    /// <summary>
    /// A parameter that is not a T is converted here (a string parsed, null made default(T)) and
    /// throws if it cannot be. Forms' Command&lt;T&gt; runs neither delegate for such a parameter,
    /// and its CanExecute gives false.
    /// </summary>
    static T Arg(object o) => o == null ? default : (T)Conv.To(o, typeof(T));
}

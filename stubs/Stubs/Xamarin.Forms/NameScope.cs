// Stands in for Xamarin.Forms (not served here), written from GalmeLio's callers: the XAML name scope.
using System.Collections.Generic;

namespace Xamarin.Forms.Internals;

public interface INameScope
{
    object FindByName(string name);
    void RegisterName(string name, object scopedElement);
}

public sealed class NameScope : INameScope
{
    public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope));
    readonly Dictionary<string, object> names = new Dictionary<string, object>();

    public object FindByName(string name) => names.TryGetValue(name, out var o) ? o : null;
    /// <summary>
    /// A name that is already registered is replaced here; Xamarin.Forms throws ArgumentException.
    /// </summary>
    public void RegisterName(string name, object scopedElement) => names[name] = scopedElement;
    public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);
    public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.SetValue(NameScopeProperty, value);
}

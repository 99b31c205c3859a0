// Stands in for Xamarin.Forms.Xaml (not served here), written from GalmeLio's callers and XAML files:
// the attributes the code-behind carries and LoadFromXaml, which builds the XAML's elements on the instance at run time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml;

public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
public sealed class XamlCompilationAttribute : Attribute
{
    public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) => XamlCompilationOptions = xamlCompilationOptions;
    public XamlCompilationOptions XamlCompilationOptions { get; set; }
}

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class XamlFilePathAttribute : Attribute
{
    public XamlFilePathAttribute([CallerFilePath] string filePath = "") => FilePath = filePath;
    public string FilePath { get; }
}

public interface IMarkupExtension
{
    object ProvideValue(IServiceProvider serviceProvider);
}

public interface IMarkupExtension<out T> : IMarkupExtension
{
    new T ProvideValue(IServiceProvider serviceProvider);
}

public interface IProvideValueTarget
{
    object TargetObject { get; }
    object TargetProperty { get; }
}

public interface IRootObjectProvider
{
    object RootObject { get; }
}

public class XamlParseException : Exception
{
    public XamlParseException(string message) : base(message) { }
}

/// <summary>
/// In this stub, LoadFromXaml with a calling type reads the XAML text from a static __Xaml field of
/// that type and throws XamlParseException when the field is missing. Xamarin.Forms instead finds
/// the XAML as an embedded resource of the type's assembly.
/// </summary>
public static class Extensions
{
    /// <summary>Loads the XAML that the generator put in the type's __Xaml constant.</summary>
    public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType) =>
        LoadFromXaml(view, callingType.GetField("__Xaml", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) as string
            ?? throw new XamlParseException($"No XAML for {callingType}: is the XAML generator referenced?"));

    public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
    {
        XamlLoader.Load(view, xaml);
        return view;
    }
}

sealed class XamlServiceProvider : IServiceProvider, IProvideValueTarget, IRootObjectProvider
{
    public object TargetObject { get; set; }
    public object TargetProperty { get; set; }
    public object RootObject { get; set; }
    /// <summary>
    /// Only this provider itself is handed out, for the three interfaces it implements, and null is
    /// returned for any other service. Xamarin.Forms' provider also serves type resolution,
    /// name-scope and reference lookups to markup extensions.
    /// </summary>
    public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
}

/// <summary>Builds elements from XAML: types by xmlns, attributes and property elements, content properties,
/// collections and dictionaries, markup extensions, x:Name, x:Key, event handlers, deferred DataTemplates.</summary>
sealed class XamlLoader
{
    const string FormsNs = "http://xamarin.com/schemas/2014/forms";
    static readonly string[] XNs = { "http://schemas.microsoft.com/winfx/2009/xaml", "http://schemas.microsoft.com/winfx/2006/xaml" };
    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

    readonly object root;            // the x:Class instance: event handlers, clr-namespaces without assembly
    readonly INameScope scope;
    readonly List<object> stack;     // objects being built, outermost first: resources are looked up there
    XElement current;                // the element whose text is being read (for its xmlns prefixes)

    XamlLoader(object root, INameScope scope, IEnumerable<object> outer)
    {
        this.root = root;
        this.scope = scope;
        stack = outer.ToList();
    }

    internal static void Load(object root, string xaml)
    {
        var doc = XDocument.Parse(xaml, LoadOptions.SetLineInfo);
        var scope = new NameScope();
        if (root is BindableObject b)
            NameScope.SetNameScope(b, scope);
        new XamlLoader(root, scope, Enumerable.Empty<object>()).Fill(root, doc.Root);
    }

    static string XAttr(XElement el, string name) =>
        el.Attributes().FirstOrDefault(a => XNs.Contains(a.Name.NamespaceName) && a.Name.LocalName == name)?.Value;

    static XamlParseException Error(string message, IXmlLineInfo where) =>
        new XamlParseException(where != null && where.HasLineInfo() ? $"Position {where.LineNumber}:{where.LinePosition}. {message}" : message);

    object Create(XElement el)
    {
        current = el;
        var type = ElementType(el);
        if (type == typeof(DataTemplate))
            return Template(el);
        var text = string.Concat(el.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
        if (!el.HasElements && (type == typeof(string) || text.Length > 0 && ContentProperty(type) == null))
            return Convert(text, type);
        var args = el.Elements().FirstOrDefault(e => XNs.Contains(e.Name.NamespaceName) && e.Name.LocalName == "Arguments");
        var obj = args == null ? Activator.CreateInstance(type) : Activator.CreateInstance(type, args.Elements().Select(Create).ToArray());
        Fill(obj, el);
        return obj;
    }

    /// <summary>A DataTemplate makes its content anew at each use, with its own name scope.</summary>
    DataTemplate Template(XElement el)
    {
        var content = el.Elements().FirstOrDefault(e => !e.Name.LocalName.Contains("."));
        var outer = stack.ToList();
        return new DataTemplate(() =>
        {
            if (content == null)
                return null;
            var templateScope = new NameScope();
            var made = new XamlLoader(root, templateScope, outer).Create(content);
            if (made is BindableObject b)
                NameScope.SetNameScope(b, templateScope);
            return made;
        });
    }

    void Fill(object obj, XElement el)
    {
        stack.Add(obj);
        var name = XAttr(el, "Name");
        if (name != null)
            scope.RegisterName(name, obj);
        foreach (var a in el.Attributes())
        {
            var ns = a.Name.NamespaceName;
            if (a.IsNamespaceDeclaration || XNs.Contains(ns) || ns.Length > 0 && ns != FormsNs && !ns.StartsWith("clr-namespace:") && !ns.StartsWith("using:"))
                continue; // x:..., xmlns, design-time and markup-compatibility attributes
            current = el;
            var local = a.Name.LocalName;
            Type owner = null;
            var dot = local.IndexOf('.');
            if (dot > 0)
            {
                owner = ResolveType(ns.Length > 0 ? ns : el.GetDefaultNamespace().NamespaceName, local.Substring(0, dot), null, a);
                local = local.Substring(dot + 1);
            }
            SetMember(obj, owner, local, Value(a.Value, obj, local), a);
        }
        foreach (var child in el.Elements())
        {
            current = child;
            var ln = child.Name.LocalName;
            var dot = ln.IndexOf('.');
            if (XNs.Contains(child.Name.NamespaceName) && ln == "Arguments")
                continue;
            if (dot > 0)
                AssignChildren(obj, ResolveType(child.Name.NamespaceName, ln.Substring(0, dot), null, child), ln.Substring(dot + 1), child);
            else if (obj is ResourceDictionary rd)
                AddResource(rd, child);
            else if (ContentProperty(obj.GetType()) is string cp)
                AssignChildren(obj, null, cp, child, new[] { child });
            else if (obj is IList list)
                list.Add(Create(child));
            else
                throw Error($"{obj.GetType().Name} has no content property for <{ln}>", child);
        }
        var text = string.Concat(el.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
        if (!el.HasElements && text.Length > 0 && ContentProperty(obj.GetType()) is string textProperty)
        {
            current = el;
            SetMember(obj, null, textProperty, Value(text, obj, textProperty), el);
        }
        stack.RemoveAt(stack.Count - 1);
    }

    static string ContentProperty(Type t) => t.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;

    static bool IsCollection(Type t) =>
        t == typeof(ResourceDictionary) || typeof(IList).IsAssignableFrom(t) ||
        t.GetInterfaces().Append(t).Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));

    /// <summary>A property element (or content): one value is set, several (or an item of the collection's kind) are added.</summary>
    void AssignChildren(object obj, Type owner, string prop, XElement el, IEnumerable<XElement> items = null)
    {
        var children = (items ?? el.Elements()).ToList();
        if (owner != null && !owner.IsInstanceOfType(obj) || children.Count == 0)
        {
            current = el;
            SetMember(obj, owner, prop, children.Count > 0 ? Create(children[0]) : Value(el.Value.Trim(), obj, prop), el);
            return;
        }
        var pi = Conv.FindProperty(obj.GetType(), prop) ?? throw Error($"No property {prop} on {obj.GetType().Name}", el);
        if (!IsCollection(pi.PropertyType) || children.Count == 1 && pi.PropertyType.IsAssignableFrom(ElementType(children[0])))
        {
            var value = Create(children[0]);
            current = el;
            SetMember(obj, null, prop, value, children[0]);
            return;
        }
        var collection = pi.GetValue(obj);
        if (collection == null)
            pi.SetValue(obj, collection = Activator.CreateInstance(pi.PropertyType));
        foreach (var child in children)
        {
            if (collection is ResourceDictionary rd)
                AddResource(rd, child);
            else if (collection is IList list)
                list.Add(Create(child));
            else
                collection.GetType().GetMethod("Add", BindingFlags.Public | BindingFlags.Instance, null, new[] { ElementType(child) }, null)
                    ?.Invoke(collection, new[] { Create(child) });
        }
    }

    void AddResource(ResourceDictionary rd, XElement child)
    {
        var value = Create(child);
        var key = XAttr(child, "Key");
        if (key != null)
            rd.Add(key, value);
        else if (value is Style style)
            rd.Add(style);
        else
            throw Error("A resource needs an x:Key", child);
    }

    void SetMember(object obj, Type owner, string name, object value, IXmlLineInfo where)
    {
        var type = obj.GetType();
        if (owner != null && !owner.IsInstanceOfType(obj))
        {
            var attached = Conv.FindBindable(owner, name) ?? throw Error($"No attached property {owner.Name}.{name}", where);
            SetBindable((BindableObject)obj, attached, value);
            return;
        }
        var ev = type.GetEvent(name);
        if (ev != null && value is string handlerName)
        {
            var method = FindHandler(root?.GetType(), handlerName) ?? throw Error($"No method {handlerName} on {root?.GetType().Name} for event {name}", where);
            ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, root, method));
            return;
        }
        var bp = obj is BindableObject ? Conv.FindBindable(type, name) : null;
        if (bp != null && value is BindingBase)
        {
            SetBindable((BindableObject)obj, bp, value);
            return;
        }
        var pi = Conv.FindProperty(type, name);
        if (pi?.SetMethod?.IsPublic == true)
            pi.SetValue(obj, Convert(value, pi.PropertyType, where));
        else if (bp != null)
            SetBindable((BindableObject)obj, bp, value);
        else
            throw Error($"No property, bindable property or event named {name} on {type.Name}", where);
    }

    void SetBindable(BindableObject target, BindableProperty property, object value)
    {
        if (value is BindingBase binding)
            target.SetBinding(property, binding);
        else
            target.SetValue(property, Convert(value, property.ReturnType));
    }

    static MethodInfo FindHandler(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            if (m != null)
                return m;
        }
        return null;
    }

    object Convert(object value, Type type, IXmlLineInfo where = null)
    {
        if (value is string s && type == typeof(Type))
            return ResolveTypeName(s);
        if (value is string p && type == typeof(BindableProperty))
            return ResolveProperty(p);
        try { return Conv.To(value, type); }
        catch (Exception e) when (!(e is XamlParseException))
        {
            throw Error($"Cannot convert \"{value}\" into {type}: {e.Message}", where ?? current);
        }
    }

    /// <summary>"Image.Source", or a name on the target type of the enclosing style or trigger.</summary>
    BindableProperty ResolveProperty(string s)
    {
        var dot = s.LastIndexOf('.');
        var owner = dot > 0 ? ResolveTypeName(s.Substring(0, dot))
            : Enumerable.Reverse(stack).Select(o => (o as Style)?.TargetType ?? (o as TriggerBase)?.TargetType).FirstOrDefault(t => t != null);
        return (owner == null ? null : Conv.FindBindable(owner, s.Substring(dot + 1))) ?? throw Error($"No bindable property {s}", current);
    }

    object Value(string raw, object target, string property)
    {
        if (raw.StartsWith("{}"))
            return raw.Substring(2);
        return raw.TrimStart().StartsWith("{") ? Markup(raw.Trim(), target, property) : raw;
    }

    /// <summary>{Name positional, Key=Value, ...} with nested {...} and quoted '...' values.</summary>
    object Markup(string s, object target, string property)
    {
        var body = s.Substring(1, s.Length - (s.EndsWith("}") ? 2 : 1)).Trim();
        var end = body.IndexOfAny(new[] { ' ', '\t', '\r', '\n', ',' });
        var name = end < 0 ? body : body.Substring(0, end);
        var positional = new List<object>();
        var named = new List<KeyValuePair<string, object>>();
        foreach (var arg in Split(end < 0 ? "" : body.Substring(end).Trim().TrimStart(','), ','))
        {
            var eq = Split(arg, '=', 2);
            if (eq.Count == 2 && eq[0].Trim().All(c => char.IsLetterOrDigit(c) || c == '.' || c == '_' || c == ':'))
                named.Add(new KeyValuePair<string, object>(eq[0].Trim(), ArgValue(eq[1])));
            else
                positional.Add(ArgValue(arg));
        }
        object Named(string key) => named.FirstOrDefault(n => n.Key == key).Value;
        object First(string key) => positional.Count > 0 ? positional[0] : Named(key);

        var colon = name.IndexOf(':');
        var ns = colon > 0 ? current.GetNamespaceOfPrefix(name.Substring(0, colon))?.NamespaceName : current.GetDefaultNamespace().NamespaceName;
        var local = name.Substring(colon + 1);
        if (XNs.Contains(ns))
        {
            switch (local)
            {
                case "Null": return null;
                case "Type": return ResolveTypeName((string)First("TypeName"));
                case "Static": return StaticMember((string)First("Member"));
                case "Reference": return scope.FindByName((string)First("Name"));
            }
        }
        if (ns == FormsNs)
        {
            switch (local)
            {
                case "Binding":
                    var binding = new Binding((string)First("Path") ?? ".");
                    foreach (var n in named.Where(n => n.Key != "Path"))
                        SetMember(binding, null, n.Key, n.Value, current);
                    return binding;
                case "StaticResource":
                // DynamicResource is resolved once here, exactly like StaticResource, so a later
                // change to the resource does not reach the property. Xamarin.Forms keeps the
                // property linked to the key and updates it when the resource changes.
                case "DynamicResource":
                    return FindResource((string)First("Key"));
                case "OnPlatform":
                    return Named(Device.RuntimePlatform) ?? Named("Default");
                // OnIdiom always takes the Phone value, or Default when there is none, whatever
                // the device. Xamarin.Forms picks the entry that matches Device.Idiom, such as
                // Tablet or Desktop.
                case "OnIdiom":
                    return Named("Phone") ?? Named("Default");
            }
        }
        var type = TryResolveType(ns, local + "Extension") ?? ResolveType(ns, local, null, current);
        var ext = Construct(type, positional);
        foreach (var n in named)
            SetMember(ext, null, n.Key, n.Value, current);
        if (!(ext is IMarkupExtension markup))
            return ext;
        var bp = target is BindableObject && property != null ? Conv.FindBindable(target.GetType(), property) : null;
        return markup.ProvideValue(new XamlServiceProvider
        {
            TargetObject = target,
            TargetProperty = (object)bp ?? (property == null ? null : Conv.FindProperty(target.GetType(), property)),
            RootObject = root,
        });
    }

    /// <summary>Positional arguments go to the [ContentProperty], a constructor, or the one settable property.</summary>
    object Construct(Type type, List<object> positional)
    {
        if (positional.Count == 0)
            return Activator.CreateInstance(type);
        if (ContentProperty(type) is string cp)
        {
            var obj = Activator.CreateInstance(type);
            SetMember(obj, null, cp, positional[0], current);
            return obj;
        }
        var ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == positional.Count);
        if (ctor != null)
            return ctor.Invoke(ctor.GetParameters().Select((p, i) => Convert(positional[i], p.ParameterType)).ToArray());
        var settable = type.GetProperties().Where(p => p.SetMethod?.IsPublic == true).ToList();
        if (settable.Count != 1)
            throw Error($"{type.Name} takes no positional argument", current);
        var made = Activator.CreateInstance(type);
        settable[0].SetValue(made, Convert(positional[0], settable[0].PropertyType));
        return made;
    }

    object ArgValue(string v)
    {
        v = v.Trim();
        if (v.Length > 1 && (v[0] == '\'' && v.EndsWith("'") || v[0] == '"' && v.EndsWith("\"")))
            return v.Substring(1, v.Length - 2);
        if (v.StartsWith("{}"))
            return v.Substring(2);
        return v.Length > 1 && v[0] == '{' && !char.IsDigit(v[1]) ? Markup(v, null, null) : v;
    }

    /// <summary>Splits at the separators outside braces and quotes.</summary>
    static List<string> Split(string s, char separator, int max = int.MaxValue)
    {
        var parts = new List<string>();
        int depth = 0, start = 0;
        char quote = '\0';
        for (var i = 0; i < s.Length; i++)
        {
            var c = s[i];
            if (quote != '\0') { if (c == quote) quote = '\0'; }
            else if (c == '\'' || c == '"') quote = c;
            else if (c == '{') depth++;
            else if (c == '}') depth--;
            else if (c == separator && depth == 0 && parts.Count < max - 1)
            {
                parts.Add(s.Substring(start, i - start));
                start = i + 1;
            }
        }
        if (s.Length > 0)
            parts.Add(s.Substring(start));
        return parts.Where(p => p.Trim().Length > 0 || separator == '=').ToList();
    }

    object StaticMember(string s)
    {
        var dot = s.LastIndexOf('.');
        var type = ResolveTypeName(s.Substring(0, dot));
        var member = s.Substring(dot + 1);
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        var field = type.GetField(member, flags);
        if (field != null)
            return field.GetValue(null);
        return (type.GetProperty(member, flags) ?? throw Error($"No static member {s}", current)).GetValue(null);
    }

    object FindResource(string key)
    {
        for (var i = stack.Count - 1; i >= 0; i--)
        {
            var rd = stack[i] as ResourceDictionary ?? (stack[i] as VisualElement)?.resources ?? (stack[i] as Application)?.resources;
            if (rd != null && rd.TryGetValue(key, out var value))
                return value;
        }
        object found = null;
        if (root is Element e && e.TryFindResource(key, out found) || Application.Current?.resources != null && Application.Current.resources.TryGetValue(key, out found))
            return found;
        throw Error($"StaticResource not found for key {key}", current);
    }

    Type ElementType(XElement el)
    {
        current = el;
        return ResolveType(el.Name.NamespaceName, el.Name.LocalName, XAttr(el, "TypeArguments"), el);
    }

    /// <summary>"prefix:Name" (no prefix: the default xmlns) as a type.</summary>
    Type ResolveTypeName(string s)
    {
        var colon = s.IndexOf(':');
        var ns = colon > 0 ? current.GetNamespaceOfPrefix(s.Substring(0, colon).Trim())?.NamespaceName : current.GetDefaultNamespace().NamespaceName;
        return ResolveType(ns, s.Substring(colon + 1).Trim(), null, current);
    }

    Type ResolveType(string ns, string name, string typeArguments, IXmlLineInfo where) =>
        TryResolveType(ns, name, typeArguments) ?? throw Error($"Type {name} not found in xmlns {ns}", where);

    Type TryResolveType(string ns, string name, string typeArguments = null)
    {
        var args = string.IsNullOrEmpty(typeArguments) ? Type.EmptyTypes : typeArguments.Split(',').Select(ResolveTypeName).ToArray();
        var clrName = args.Length > 0 ? name + "`" + args.Length : name;
        var key = ns + "|" + clrName + "|" + root?.GetType().Assembly.FullName;
        Type t;
        lock (types)
            if (!types.TryGetValue(key, out t))
                types[key] = t = Find(ns ?? "", clrName);
        return t == null || args.Length == 0 ? t : t.MakeGenericType(args);
    }

    Type Find(string ns, string clrName)
    {
        if (XNs.Contains(ns))
            return clrName == "Uri" ? typeof(Uri) : typeof(object).Assembly.GetType("System." + clrName);
        if (ns == FormsNs)
            return typeof(Element).Assembly.GetType("Xamarin.Forms." + clrName) ?? typeof(Element).Assembly.GetType("Xamarin.Forms.Xaml." + clrName);
        string clrNs, assembly = null;
        if (ns.StartsWith("clr-namespace:"))
        {
            var parts = ns.Substring("clr-namespace:".Length).Split(';');
            clrNs = parts[0].Trim();
            assembly = parts.Skip(1).Select(p => p.Trim()).Where(p => p.StartsWith("assembly=")).Select(p => p.Substring("assembly=".Length)).FirstOrDefault();
        }
        else if (ns.StartsWith("using:"))
            clrNs = ns.Substring("using:".Length);
        else
            return null;
        var fullName = clrNs + "." + clrName;
        Type t = null;
        try { t = assembly != null ? Assembly.Load(new AssemblyName(assembly)).GetType(fullName) : root?.GetType().Assembly.GetType(fullName); }
        catch (Exception e) when (e is System.IO.IOException || e is BadImageFormatException) { }
        return t ?? Search(fullName);
    }

    /// <summary>The assembly named in the xmlns may not exist here (a stand-in serves it): any loaded one with the type.</summary>
    Type Search(string fullName)
    {
        if (root != null)
            foreach (var reference in root.GetType().Assembly.GetReferencedAssemblies())
                try { Assembly.Load(reference); }
                catch (Exception e) when (e is System.IO.IOException || e is BadImageFormatException) { }
        return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
    }
}

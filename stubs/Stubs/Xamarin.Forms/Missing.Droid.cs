// Stand-in for the parts of Xamarin.Forms that its Android platform reads: the element tree (in Xamarin.Forms,
// IElementController.LogicalChildren), whose elements the Android stand-in renders and its host shows, and
// the ExportRenderer attribute.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms;

public static class ElementTreeExtensions
{
    /// <summary>The element's logical children (content, children, cells, toolbar items...).</summary>
    public static IEnumerable<Element> ChildElements(this Element element) => element.LogicalChildren.Where(c => c != null);

    /// <summary>All elements under this one, depth first in document order.</summary>
    public static IEnumerable<Element> Descendants(this Element element) =>
        element.ChildElements().SelectMany(c => new[] { c }.Concat(c.Descendants()));
}

/// <summary>Registers a renderer for an element type (and its subclasses without their own).</summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class ExportRendererAttribute : Attribute
{
    /// <summary>
    /// This stub derives straight from Attribute, while the Xamarin.Forms ExportRendererAttribute
    /// derives from HandlerAttribute.
    /// </summary>
    public ExportRendererAttribute(Type handler, Type target)
    {
        Handler = handler;
        Target = target;
    }

    public Type Handler { get; }
    public Type Target { get; }
}

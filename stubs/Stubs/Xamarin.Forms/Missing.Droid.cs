// Stand-in for the part of Xamarin.Forms' element tree that its Android platform reads (in Xamarin.Forms,
// IElementController.LogicalChildren): the Android stand-in renders, and its host shows, the elements so found.
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public static class ElementTreeExtensions
    {
        /// <summary>The element's logical children (content, children, cells, toolbar items...).</summary>
        public static IEnumerable<Element> ChildElements(this Element element) => element.LogicalChildren.Where(c => c != null);

        /// <summary>All elements under this one, depth first in document order.</summary>
        public static IEnumerable<Element> Descendants(this Element element) =>
            element.ChildElements().SelectMany(c => new[] { c }.Concat(c.Descendants()));
    }
}

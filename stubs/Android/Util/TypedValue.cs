// Stand-in for Mono.Android's Android.Util.TypedValue and the framework's Android.Resource ids.
namespace Android.Util
{
    public class TypedValue : Java.Lang.Object
    {
        /// <summary>
        /// Only ResourceId is kept; Android's TypedValue holds more.
        /// </summary>
        public int ResourceId { get; set; }
    }
}

namespace Android
{
    public sealed class Resource
    {
        public sealed class Attribute
        {
            public const int SelectableItemBackground = 16843534;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }
    }
}

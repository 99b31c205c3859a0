/*
 * Two modes for a view's focus: preview and navigation.
 */
namespace GalmeLio.Views
{
    public enum FocusMode
    {
        Preview,
        Navigation
    }
}

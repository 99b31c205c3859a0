/*
 * Chooses between all parameters and a call-only subset of them.
 */
namespace GalmeLio.ViewModels.Trips
{
    public enum ParamsSet
    {
        All,
        CallOnly
    }
}

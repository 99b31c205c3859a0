/*
 * Navigation apps a trip can hand off to, plus a Default option.
 */
namespace GalmeLio.Core.Services.Trips.Abstraction
{
    public enum Navigator
    {
        Waze,
        TomTom,
        Default
    }
}

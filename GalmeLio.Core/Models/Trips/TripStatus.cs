/*
 * Combinable bit flags for trip timing; for example, Latest | New equals 10.
 */
namespace GalmeLio.Core.Models.Trips
{
    [System.Flags]
    public enum TripStatus
    {
        None = 0,
        Past = 1 << 0,
        Latest = 1 << 1,
        Future = 1 << 2,
        New = 1 << 3
    }
}

/*
 * Tells apart the two trip kinds, D2G and G2D.
 */
namespace GalmeLio.Core.Models.Trips
{
    public enum TripType
    {
        D2G,
        G2D
    }
}

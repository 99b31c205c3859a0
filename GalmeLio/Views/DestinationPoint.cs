/*
 * Three kinds of destination: a halt, an airport or the base.
 */
namespace GalmeLio.Views
{
    public enum DestinationPoint
    {
        Halt,
        Airport,
        Base
    }
}

/*
 * Two values, marking either the start or the end of a shift.
 */
namespace GalmeLio.ViewModels.ShiftEnd
{
    public enum BaseShiftType
    {
        ShiftStart,
        ShiftEnd
    }
}

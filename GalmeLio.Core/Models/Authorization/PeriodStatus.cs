/*
 * Lists three shift phases: shift started, returning to base, and shift ended.
 */
namespace GalmeLio.Core.Models.Authorization
{
    public enum PeriodStatus
    {
        ShiftStarted,
        ReturnToBase,
        ShiftEnded
    }
}

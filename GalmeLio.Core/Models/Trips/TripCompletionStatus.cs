/*
 * Eleven trip lifecycle states, covering open, assignment, readiness, completion (normal or
 * manual), cancellation, abandonment and a skipped route.
 */
namespace GalmeLio.Core.Models.Trips
{
    public enum TripCompletionStatus
    {
        Open,
        InProcess,
        Completed,
        WaitingAssignment,
        ReadyForTrip,
        ForceMajeure,
        ClosedForBookings,
        Cancelled,
        Abandoned,
        ManuallyCompleted,
        RouteSkipped
    }
}

/*
 * Progress of a single stop: new, arrived, departed or cancelled.
 */
namespace GalmeLio.Core.Models.Trips
{
    public enum StopCompletionStatus
    {
        New,

        Arrived,

        Departed,

        Cancelled
    }
}

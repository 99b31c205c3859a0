namespace GalmeLio.Core.Models.Trips
{
    /// <summary>
    /// New is 0, so an uninitialized booking status reads as New.
    /// </summary>
    public enum BookingStatus
    {
        New,

        Assigned,

        ///<summary>
        /// Trip was cancelled by dispatcher (driver didn't receive it).
        ///</summary>
        Cancelled,

        Boarded,

        NoShow,

        Completed,

        ForceMajeure,

        Abandoned
    }
}

namespace GalmeLio.Core.Models.Sync
{
    /// <summary>
    /// Tells errors reported by the API apart from the API being unreachable. Successful is 0 and
    /// therefore the default.
    /// </summary>
    public enum UnitSyncingStatus
    {
        ///<summary>
        ///Successfully uploaded to API. 
        ///</summary>
        Successful,

        ///<summary>
        /// Request to API was successfully initialized, error on API occurred.
        ///</summary>
        Unsuccessfully,

        ///<summary>
        /// API wasn't reachable (connection error or bad request error).
        ///</summary>
        Failed
    }
}

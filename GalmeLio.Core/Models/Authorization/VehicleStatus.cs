/*
 * Lists four vehicle states: active, on hold, in a trip, and driver assigned.
 */
namespace GalmeLio.Core.Models.Authorization
{
    public enum VehicleStatus
    {
        Active,
        OnHold,
        InTrip,
        DriverAssigned
    }
}

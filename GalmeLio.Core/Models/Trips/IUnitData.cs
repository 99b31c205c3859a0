/*
 * Data handed to sync unit handlers; all it must expose is a read-only string Id.
 */
namespace GalmeLio.Core.Models.Trips
{
    public interface IUnitData
    {
        string Id { get; }
    }
}

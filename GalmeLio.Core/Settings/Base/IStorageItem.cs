/*
 * Anything kept in IStorage must expose a read-only string Id.
 */
namespace GalmeLio.Core.Settings.Base
{
    public interface IStorageItem
    {
        string Id { get; }
    }
}

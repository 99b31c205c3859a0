/*
 * Generic async store of IStorageItem entries keyed by string Id. It covers single and bulk add,
 * update and removal, lookup by id, observable views of one item or of all items, a reset, and
 * merging a list into the store. Several writes have silent variants, through a silentUpdate flag
 * that defaults to false or through AddSilentlyAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalmeLio.Core.Settings.Base.Abstraction
{
    public interface IStorage<T> 
        where T: IStorageItem
    {
        Task Update(T entity, bool silentUpdate = false);

        Task Remove(T entity, bool silentUpdate = false);

        Task RemoveAsync(IEnumerable<T> entities, bool silentUpdate = false);

        Task<T> GetById(string id);

        Task<System.IObservable<T>> GetObservableByIdAsync(string id);

        Task<System.IObservable<IList<T>>> GetAllObservableAsync();

        Task<IList<T>> GetAllAsync();

        Task AddEntityAsync(T entity);

        Task AddSilentlyAsync(T entity);

        Task AddEntitiesAsync(IList<T> entities);

        Task ResetStorageAsync();

        Task<MergeResult<T>> MergeEntitiesAsync(IList<T> entities);

    }
}

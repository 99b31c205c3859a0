/*
 * Keeps objects of type T in the inherited Akavache cache under keys of the form "<TypeName>.<Id>"
 * and pushes changes to Rx subscribers. GetObservableByIdAsync creates per-item subjects on
 * demand, and GetAllObservableAsync lazily creates one list subject. Every write goes to the cache
 * first and only then notifies whichever subjects already exist. A separate boolean flag key
 * records whether anything has been added, so the list stream can tell "never populated" (null)
 * from "empty".
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Security.Cryptography;
using Akavache;
using GalmeLio.Core.Settings.Base.Abstraction;

namespace GalmeLio.Core.Settings.Base
{
    using System.Collections.Generic;
    using System.Reactive.Subjects;
    using System.Threading;
    using System.Threading.Tasks;
    public class Storage<T> : BaseStorage, IStorage<T> where T : class, IStorageItem
    {
        /// <summary>
        /// For a T named Note this is "Note_is_initialized"; it holds the bool written by
        /// SetAddOperationPerformedAsync.
        /// </summary>
        private readonly string IsStorageInitializedKey = $"{typeof(T).Name}_is_initialized";
        private Dictionary<string, BehaviorSubject<T>> Subjects = new Dictionary<string, BehaviorSubject<T>>();
        /// <summary>
        /// Stays null until GetAllObservableAsync first runs, so the ?. calls in the writers send
        /// nothing before then.
        /// </summary>
        private BehaviorSubject<List<T>> AllEntitiesSubject;
        private readonly SemaphoreSlim synchronizer = new SemaphoreSlim(1, 1);

        public async Task Update(T entity, bool silentUpdate = false)
        {
            // The flag is set even for silent updates, so a later GetAllObservableAsync starts
            // with the item list rather than null.
            await SetAddOperationPerformedAsync(true);

            // An entity with Id "42" and T named Note gives "Note.42", matching the keys built by
            // GetById and Remove.
            var key = $"{typeof(T).Name}.{entity.Id}";
            await Storage.InsertObject(key, entity);
            // The lock guards only the dictionary; an item subject is notified only if someone has
            // already asked for it.
            lock (this)
            {
                if (Subjects.Keys.Contains(key))
                {
                    Subjects[key].OnNext(entity);
                }
            }
            // Batch callers pass true so the whole list is re-read and published once, after all
            // their writes.
            if (silentUpdate == false)
            {
                var items = (await Storage.GetAllObjects<T>()).ToList();
                AllEntitiesSubject?.OnNext(items);
            }
        }

        public async Task Remove(T entity, bool silentUpdate = false)
        {
            var key = $"{typeof(T).Name}.{entity.Id}";
            await Storage.Invalidate(key);
            lock (this)
            {
                if (Subjects.Keys.Contains(key))
                {
                    // Completing ends existing subscriptions; a later GetObservableByIdAsync for
                    // the same id creates a fresh subject.
                    Subjects[key].OnCompleted();
                    Subjects.Remove(key);
                }
            }
            if (silentUpdate == false)
            {
                var items = (await Storage.GetAllObjects<T>()).ToList();
                AllEntitiesSubject?.OnNext(items);
            }
        }

        public async Task RemoveAsync(IEnumerable<T> entities, bool silentUpdate = false)
        {
            var keys = entities.Select(e => $"{typeof(T).Name}.{e.Id}");
            await Storage.Invalidate(keys);

            lock (this)
            {
                foreach (var key in keys)
                {
                    if (Subjects.Keys.Contains(key))
                    {
                        Subjects[key].OnCompleted();
                        Subjects.Remove(key);
                    }
                }
            }
            if (silentUpdate == false)
            {
                var items = (await Storage.GetAllObjects<T>()).ToList();
                AllEntitiesSubject?.OnNext(items);
            }
        }

        public async Task<T> GetById(string id)
        {
            var key = $"{typeof(T).Name}.{id}";
            T item = null;
            // A missing key or a read error is swallowed, so callers get null instead of an
            // exception.
            try
            {
                item = await Storage.GetObject<T>(key);
            }
            catch (Exception)
            {
            }
            return item;
        }

        public async Task<IObservable<T>> GetObservableByIdAsync(string id)
        {
            var key = $"{typeof(T).Name}.{id}";
            // The read happens before the lock because await is not allowed inside lock; if a
            // subject already exists, this value is discarded.
            var item = await GetById(id);

            lock (this)
            {
                if (Subjects.Keys.Contains(key))
                {
                    return Subjects[key];
                }

                var subj = new BehaviorSubject<T>(item);
                Subjects.Add(key, subj);
                return subj;
            }
        }

        public async Task<IObservable<IList<T>>> GetAllObservableAsync()
        {
            await synchronizer.WaitAsync();
            try
            {
                // The semaphore lets only one caller build the subject; concurrent callers wait
                // and reuse it.
                if (AllEntitiesSubject == null)
                {
                    var items = (await Storage.GetAllObjects<T>()).ToList();
                    var initialized = await IsStorageInitializedAsync();
                    // A null initial value means the flag was never set, as distinct from an empty
                    // list.
                    AllEntitiesSubject = new BehaviorSubject<List<T>>(initialized ? items : null);
                }
            }
            finally
            {
                synchronizer.Release();
            }
            return AllEntitiesSubject;
        }

        public async Task<IList<T>> GetAllAsync()
        {
            List<T> items = new List<T>();
            try
            {
                // On an exception the empty list from above is returned; a null emission yields
                // null.
                var observable = await Storage.GetAllObjects<T>().FirstOrDefaultAsync();
                items = observable?.ToList();
            }
            catch (Exception)
            {
            }
            return items;
        }

        public async Task AddEntitiesAsync(IList<T> entities)
        {
            await SetAddOperationPerformedAsync(true);

            // Updates run concurrently and silently, then one full list notification follows.
            await Task.WhenAll(entities.Select(t => Update(t, true)));
            var allEntities = (await GetAllAsync()).ToList();
            AllEntitiesSubject?.OnNext(allEntities);
        }

        /// <summary>
        /// Writes only the item: neither the initialized flag nor any subject is touched.
        /// </summary>
        public async Task AddSilentlyAsync(T item)
        {
            var key = $"{typeof(T).Name}.{item.Id}";
            await Storage.InsertObject(key, item);
        }

        public Task AddEntityAsync(T entity) => AddEntitiesAsync(new List<T>() { entity });

        public async Task<MergeResult<T>> MergeEntitiesAsync(IList<T> entities)
        {
            var savedItems = await GetAllAsync();
            // Except relies on T's Equals/GetHashCode; saved {A,B} merged with {B,C} adds C and
            // removes A.
            var itemsToAdd = entities.Except(savedItems);
            var itemsToRemove = savedItems.Except(entities);
            // Removals finish before additions, and both are silent; Update also sets the
            // initialized flag.
            await Task.WhenAll(itemsToRemove.Select(t => Remove(t, true)));
            await Task.WhenAll(itemsToAdd.Select(t => Update(t, true)));

            var result = new MergeResult<T>(itemsToAdd, itemsToRemove);

            var allEntities = (await GetAllAsync()).ToList();
            AllEntitiesSubject?.OnNext(allEntities);

            return result;
        }

        public async Task ResetStorageAsync()
        {
            await Storage.InvalidateAllObjects<T>();
            // Clearing the flag and pushing null returns list subscribers to the "not initialized"
            // state; per-item subjects are left as they are.
            await Storage.Invalidate(IsStorageInitializedKey);
            AllEntitiesSubject?.OnNext(null);
        }


        private async Task SetAddOperationPerformedAsync(bool isPerformed)
        {
            await Storage.InsertObject(IsStorageInitializedKey, isPerformed);
        }

        private async Task<bool> IsStorageInitializedAsync()
        {
            var keys = await Storage.GetAllKeys();
            // Checking the key list first avoids calling GetObject on a missing key, which would
            // fail.
            if (keys.FirstOrDefault(t => t == IsStorageInitializedKey) != null)
            {
                return await Storage.GetObject<bool>(IsStorageInitializedKey);
            }
            return false;
        }
    }
}

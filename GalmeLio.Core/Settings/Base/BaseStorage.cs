/*
 * Wraps Akavache's user-account blob cache as typed key-value storage. The constructor sets the
 * application name and JSON settings before the cache is first read. Most methods store entries
 * under the type name, a dot and the caller's key, so type "Profile" with key "42" becomes
 * "Profile.42". Reads return null instead of throwing when nothing is found.
 */
using Akavache;
using Newtonsoft.Json;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace GalmeLio.Core.Settings.Base
{
public class BaseStorage
{
    protected IBlobCache Storage { get; }

    public BaseStorage()
    {
        // Must run before BlobCache.UserAccount is read, because the application name decides
        // where the cache is kept.
        Registrations.Start("D2G Driver");
        var jsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.None
        };

        // Registered in Splat so Akavache serializes objects without embedding .NET type names.
        Locator.CurrentMutable.RegisterConstant(jsonSettings, typeof(JsonSerializerSettings));

        Storage = BlobCache.UserAccount;
    }
    public async Task<T> GetByKeyAsync<T>(string key) where T : class
    {
        try
        {
            var item = await Storage.GetObject<T>($"{typeof(T).Name}.{key}");
            return item;
        }
        catch (KeyNotFoundException)
        {
            return null;
        }
    }

    public async Task<List<T>> GetObjectsAsync<T>(List<string> keys) where T : class
    {
        try
        {
            // The keys get no type prefix, so callers pass full stored keys such as "Profile.42".
            var items = await Storage.GetObjects<T>(keys);
            return items.Values.ToList();
        }
        catch (KeyNotFoundException)
        {
            return null;
        }
    }

    public virtual async Task UpdateAsync<T>(string key, T value) where T : class
    {
        await Storage.InsertObject($"{typeof(T).Name}.{key}", value); ;
    }

    public virtual async Task CleanStorageAsync()
    {
        await Storage.InvalidateAll();
    }

    public async Task<IEnumerable<T>> GetAllByTypeAsync<T>() where T : class
    {
        try
        {
            var data = await Storage.GetAllObjects<T>();
            return data;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<IEnumerable<string>> GetAllKeysByTypeAsync<T>() where T : class
    {

        try
        {
            // The first value from GetAllKeys holds the whole key list, and null becomes an empty
            // list.
            var data = (await Storage.GetAllKeys().FirstOrDefaultAsync()) ?? Enumerable.Empty<string>();
            // Keeps only the keys that carry this type's prefix.
            var result = data.Where(t => t.StartsWith(typeof(T).Name + "."));
            return result;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task RemoveByKeyAsync<T>(string key)
    {
        await Storage.Invalidate($"{typeof(T).Name}.{key}");
    }

    public async Task RemoveByKeyAsync(string key)
    {
        await Storage.Invalidate(key);
    }
    
    public IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc) where T : class
    {
        // May emit twice: first the cached value, then the fetched one.
        return Storage.GetAndFetchLatest($"{typeof(T).Name}.{key}", fetchFunc);
    }

    public IObservable<T> GetOrFetchLatest<T>(string key, Func<Task<T>> fetchFunc) where T : class
    {
        // Calls fetchFunc only when the key is absent, then stores its result.
        return Storage.GetOrFetchObject($"{typeof(T).Name}.{key}", fetchFunc);
    }
   

}
}

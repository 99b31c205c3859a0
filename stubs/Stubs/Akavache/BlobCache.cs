// Stand-in for Akavache (not served here), written from GalmeLio's callers: BlobCache.UserAccount
// is a key/value store of JSON objects by key and type, kept in a file of the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Stubs;

namespace Akavache
{
    /// <summary>
    /// A single store is held in memory and rewritten whole to a JSON file under StubData.Folder
    /// after every change, and each call finishes on the calling thread. Akavache itself runs its
    /// caches on a background scheduler and offers caches besides UserAccount.
    /// </summary>
    public static class Registrations
    {
        /// <summary>
        /// This only records the name, whereas Akavache's Start also sets up its cache backends.
        /// </summary>
        public static void Start(string applicationName) => BlobCache.ApplicationName = applicationName;
    }

    public static class BlobCache
    {
        static IBlobCache userAccount;

        public static string ApplicationName { get; set; }
        public static IBlobCache UserAccount => userAccount ??= new JsonFileBlobCache("useraccount");

        /// <summary>
        /// This only drops the store, so the next UserAccount reads the file again, whereas
        /// Akavache's Shutdown flushes and disposes its caches before its task completes.
        /// </summary>
        public static Task Shutdown()
        {
            userAccount = null;
            return Task.CompletedTask;
        }
    }

    public interface IBlobCache
    {
        /// <summary>
        /// Unlike Akavache's InsertObject, this one takes no expiration argument, so entries never
        /// expire.
        /// </summary>
        IObservable<Unit> InsertObject<T>(string key, T value);
        IObservable<T> GetObject<T>(string key);
        IObservable<IDictionary<string, T>> GetObjects<T>(IEnumerable<string> keys);
        IObservable<IEnumerable<T>> GetAllObjects<T>();
        IObservable<IEnumerable<string>> GetAllKeys();
        IObservable<Unit> Invalidate(string key);
        IObservable<Unit> Invalidate(IEnumerable<string> keys);
        IObservable<Unit> InvalidateAll();
        IObservable<Unit> InvalidateAllObjects<T>();
        IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc);
        IObservable<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc);
    }

    class JsonFileBlobCache : IBlobCache
    {
        class Entry
        {
            public string Type { get; set; }
            public string Json { get; set; }
        }

        /// <summary>Objects come back as they went in: with their runtime types and non-public setters.</summary>
        class RoundTripResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (!property.Writable && member is PropertyInfo info && info.GetSetMethod(true) != null)
                    property.Writable = true;
                return property;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ContractResolver = new RoundTripResolver()
        };

        readonly string path;
        readonly Dictionary<string, Entry> entries;

        public JsonFileBlobCache(string name)
        {
            path = Path.Combine(StubData.Folder, name + ".blobs.json");
            entries = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path))
                : new Dictionary<string, Entry>();
        }

        static string TypeName<T>() => typeof(T).FullName;

        IObservable<Unit> Change(Action change)
        {
            lock (entries)
            {
                change();
                File.WriteAllText(path, JsonConvert.SerializeObject(entries));
            }
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> InsertObject<T>(string key, T value) =>
            Change(() => entries[key] = new Entry { Type = TypeName<T>(), Json = JsonConvert.SerializeObject(value, typeof(T), settings) });

        public IObservable<T> GetObject<T>(string key)
        {
            lock (entries)
            {
                return entries.TryGetValue(key, out var entry)
                    ? Observable.Return(JsonConvert.DeserializeObject<T>(entry.Json, settings))
                    : Observable.Throw<T>(new KeyNotFoundException(key));
            }
        }

        public IObservable<IDictionary<string, T>> GetObjects<T>(IEnumerable<string> keys)
        {
            lock (entries)
            {
                IDictionary<string, T> found = keys.Where(entries.ContainsKey)
                    .ToDictionary(k => k, k => JsonConvert.DeserializeObject<T>(entries[k].Json, settings));
                return Observable.Return(found);
            }
        }

        public IObservable<IEnumerable<T>> GetAllObjects<T>()
        {
            lock (entries)
            {
                var all = entries.Values.Where(e => e.Type == TypeName<T>())
                    .Select(e => JsonConvert.DeserializeObject<T>(e.Json, settings)).ToList();
                return Observable.Return<IEnumerable<T>>(all);
            }
        }

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            lock (entries)
                return Observable.Return<IEnumerable<string>>(entries.Keys.ToList());
        }

        public IObservable<Unit> Invalidate(string key) => Change(() => entries.Remove(key));

        public IObservable<Unit> Invalidate(IEnumerable<string> keys) => Change(() =>
        {
            foreach (var key in keys.ToList())
                entries.Remove(key);
        });

        public IObservable<Unit> InvalidateAll() => Change(entries.Clear);

        public IObservable<Unit> InvalidateAllObjects<T>() => Change(() =>
        {
            foreach (var key in entries.Where(e => e.Value.Type == TypeName<T>()).Select(e => e.Key).ToList())
                entries.Remove(key);
        });

        public IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc)
        {
            var fetched = Observable.FromAsync(async () =>
            {
                var value = await fetchFunc();
                InsertObject(key, value);
                return value;
            });
            return GetObject<T>(key).Catch<T, KeyNotFoundException>(_ => Observable.Empty<T>()).Concat(fetched);
        }

        public IObservable<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc) =>
            GetObject<T>(key).Catch<T, KeyNotFoundException>(_ => Observable.FromAsync(async () =>
            {
                var value = await fetchFunc();
                InsertObject(key, value);
                return value;
            }));
    }
}

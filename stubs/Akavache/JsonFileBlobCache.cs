// Stands in for Akavache's on-disk blob cache (not served): one JSON file per key in a folder.
using System;
using System.IO;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Akavache
{
    public sealed class JsonFileBlobCache
    {
        private readonly string _directory;
        private readonly object _gate = new object();

        public JsonFileBlobCache(string directory)
        {
            _directory = directory;
        }

        /// <summary>
        /// Emits the cached value, if one is stored, then fetches, stores and emits the fresh value.
        /// A failed fetch ends the sequence with its error and leaves the cache as it was.
        /// </summary>
        public IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc)
        {
            return Observable.Create<T>(async observer =>
            {
                if (TryGet(key, out T cached))
                {
                    observer.OnNext(cached);
                }

                var latest = await fetchFunc().ConfigureAwait(false);
                Insert(key, latest);
                observer.OnNext(latest);
                observer.OnCompleted();
            });
        }

        private string PathFor(string key) => Path.Combine(_directory, Uri.EscapeDataString(key) + ".json");

        private bool TryGet<T>(string key, out T value)
        {
            lock (_gate)
            {
                value = default;
                if (!File.Exists(PathFor(key)))
                {
                    return false;
                }

                try
                {
                    value = JsonConvert.DeserializeObject<T>(File.ReadAllText(PathFor(key)));
                    return true;
                }
                catch (JsonException)
                {
                    // Data of another shape than T counts as not cached; the fetch replaces it.
                    return false;
                }
            }
        }

        private void Insert<T>(string key, T value)
        {
            lock (_gate)
            {
                Directory.CreateDirectory(_directory);
                File.WriteAllText(PathFor(key), JsonConvert.SerializeObject(value));
            }
        }
    }
}

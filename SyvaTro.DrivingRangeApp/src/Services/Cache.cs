/*
 * Wraps Akavache's local-machine blob cache, so callers receive the cached value for a key and
 * then a freshly fetched one.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class Cache : ICache
    {
        #region Methods

        public IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> dataFunc)
        {
            return BlobCache.LocalMachine.GetAndFetchLatest(key, dataFunc);
        }

        #endregion
    }
}

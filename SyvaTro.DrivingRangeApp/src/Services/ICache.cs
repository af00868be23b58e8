using System;
using System.Threading.Tasks;
using Akavache;

namespace SyvaTro.DrivingRangeApp.Services
{
    /// <summary>
    /// Per-key cache lookup that takes a fetch function and returns an observable rather than a
    /// single value.
    /// </summary>
    public interface ICache
    {
        IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> dataFunc);
    }
}

/*
 * Hands out a per-key mutual-exclusion lock: callers passing equal keys run one at a time, while
 * different keys proceed independently. A single static dictionary, shared by every instance and
 * guarded by locking on itself, maps each key to a one-slot SemaphoreSlim plus a count of holders
 * and waiters. GetOrCreate bumps that count before the caller waits. The returned Releaser drops
 * the count on Dispose, removes the entry when it reaches zero, then releases the semaphore.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.AppCore.Helpers
{
    /// <summary>
    /// AsyncDuplicateLock is similar to AsyncLock but instead provide a lock specific to 
    /// a key. For example, AsyncDuplicateLock.LockAsync("A") won't block
    /// AsyncDuplicateLock.LockAsync("B").
    /// </summary>
    public sealed class AsyncDuplicateLock
    {
        private sealed class RefCounted<T>
        {
            public RefCounted(T value)
            {
                RefCount = 1;
                Value = value;
            }

            public int RefCount { get; set; }

            public T Value { get; private set; }
        }

        private static readonly Dictionary<object, RefCounted<SemaphoreSlim>> SemaphoreSlims
            = new Dictionary<object, RefCounted<SemaphoreSlim>>();

        private static SemaphoreSlim GetOrCreate(object key)
        {
            RefCounted<SemaphoreSlim> item;
            lock (SemaphoreSlims)
            {
                if (SemaphoreSlims.TryGetValue(key, out item))
                {
                    // Counting waiters as well as holders keeps the entry in the dictionary while
                    // anyone still needs this semaphore.
                    ++item.RefCount;
                }
                else
                {
                    item = new RefCounted<SemaphoreSlim>(new SemaphoreSlim(1, 1));
                    SemaphoreSlims[key] = item;
                }
            }
            return item.Value;
        }

        private sealed class Releaser : IDisposable
        {
            public object Key { get; set; }

            public void Dispose()
            {
                RefCounted<SemaphoreSlim> item;
                lock (SemaphoreSlims)
                {
                    item = SemaphoreSlims[Key];
                    --item.RefCount;
                    if (item.RefCount == 0)
                        SemaphoreSlims.Remove(Key);
                }

                // Released after leaving the dictionary lock; if the count reached zero, no caller
                // was waiting on this semaphore, so a later caller for the key simply gets a new
                // one.
                item.Value.Release();
            }
        }

        public IDisposable Lock(object key)
        {
            GetOrCreate(key).Wait();
            return new Releaser { Key = key };
        }

        public static async Task<IDisposable> LockAsync(object key)
        {
            await GetOrCreate(key).WaitAsync().ConfigureAwait(false);
            return new Releaser { Key = key };
        }
    }
}

/*
 * Provides awaitable manual-reset signaling. Waiters await the current TaskCompletionSource task,
 * Set completes it, and Reset swaps in a fresh source only if the current one has already
 * completed.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro
{
    internal class AsyncManualResetEvent
    {
        private volatile TaskCompletionSource<bool> _tcs = new TaskCompletionSource<bool>();

        public Task WaitAsync() { return _tcs.Task; }

        public void Set()
        {
            var tcs = _tcs;
            // Completion runs on a pool task, so awaiting continuations don't execute inline
            // inside Set; Set then blocks until the task is done.
            Task.Factory.StartNew(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs, CancellationToken.None, TaskCreationOptions.PreferFairness, TaskScheduler.Default);
            tcs.Task.Wait();
        }

        public void Reset()
        {
            while (true)
            {
                var tcs = _tcs;
                if (!tcs.Task.IsCompleted ||
                    Interlocked.CompareExchange(ref _tcs, new TaskCompletionSource<bool>(), tcs) == tcs)
                    return;
            }
        }
    }
}

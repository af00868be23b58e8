/*
 * Runs an async handler over queued items one at a time, in FIFO order, on a thread-pool task. The
 * semaphore serves as a lock around both the queue and the _isProcessing flag, so at most one
 * ProcessItems loop exists at a time. Enqueue starts a loop only when none is active. Handler
 * exceptions go to OnError and processing continues with the next item.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public class ProducerConsumer<T>
    {
        public Action<T, Exception> OnError { get; set; }
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        private readonly Queue<T> _queue = new Queue<T>();        
        private readonly Func<T, Task> _handler;

        private bool _isProcessing;

        public ProducerConsumer(Func<T, Task> handler)
        {
            _handler = handler;
        }

        public void Enqueue(T item)
        {
            try
            {
                // Blocks the calling thread synchronously, since Enqueue is not async.
                _semaphore.Wait();
                _queue.Enqueue(item);
                if (!_isProcessing)
                {
                    _isProcessing = true;

                    Task.Run(ProcessItems);
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        private async Task ProcessItems()
        {
            while (true)
            {
                T item = default;

                try
                {
                    await _semaphore.WaitAsync();

                    // Clearing the flag under the same lock that Enqueue checks means an item
                    // added later always starts a new loop, and an item added earlier is dequeued
                    // here.
                    if (_queue.Count == 0)
                    {
                        _isProcessing = false;
                        break;
                    }

                    item = _queue.Dequeue();
                }
                finally
                {
                    _semaphore.Release();
                }

                try
                {
                    // The handler runs outside the lock, so a slow handler never blocks Enqueue.
                    await _handler(item);
                }
                catch (Exception ex)
                {
                    OnError?.Invoke(item, ex);
                }
            }
        }
    }
}

/*
 * Runs queued async work one item at a time, in the order it was appended, by chaining each item
 * as a continuation on _previousTask. A continuation hands back its item's task without waiting
 * for it, so the next continuation calls Verify first, which blocks until the previous item's task
 * has finished and reports its exceptions. AppendWithResult adds a TaskCompletionSource so callers
 * can await an item's result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross;

namespace SyvaTro.AppCore.Helpers
{
    public class TaskQueue
    {
        /// <summary>
        /// Serializes concurrent Append calls so that reading and replacing _previousTask happen as
        /// a single step.
        /// </summary>
        readonly SemaphoreSlim _queueSemaphore = new(1);

        Task _previousTask;
        /// <summary>
        /// Incremented when an item is appended and decremented once its generator has been called,
        /// so it counts items that have not started yet.
        /// </summary>
        int _currentlyQueued;
        /// <summary>
        /// The task of the most recently started item; the next continuation waits on it and checks
        /// it.
        /// </summary>
        Task _taskToCheckForException;
        readonly string _debugName;

        ILogger<TaskQueue> _logger;

        public int CurrentlyQueuedTasks => _currentlyQueued;

        public bool ShowDebug { get; set; }

        public Action<Task, System.Collections.ObjectModel.ReadOnlyCollection<Exception>> CustomExceptionAction { private get; set; }

        public int TaskId => _currentlyQueued;

        ILogger<TaskQueue> Logger
        {
            // The logger is resolved lazily from the MvvmCross IoC container and stays null if it
            // is not registered; resolution is retried on each access while it is null.
            get {
                if (_logger == null)
                    Mvx.IoCProvider?.TryResolve(out _logger);
                return _logger;
            }
        }

        public TaskQueue(string debug = "")
        {
            _debugName = debug;
            // A completed seed task lets the first appended item start right away.
            _previousTask = Task.FromResult(false);
        }

        public void Append(Func<Task> taskGenerator, string debug = "")
        {
            Append<Task<bool>>(async () => {
                await taskGenerator();
                return Task.FromResult(true);
            }, debug); // task is returned as the Result of the wrapping task
        }

        public void Append<T>(Func<Task<T>> taskGenerator, string debug = "")
        {
            try {
                // Blocks the calling thread until no other Append is in progress.
                _queueSemaphore.Wait();

                Interlocked.Increment(ref _currentlyQueued);

                _previousTask = _previousTask.ContinueWith(t => { //#IMPORTANT cascading exceptions in continue task call
                    // Blocking here on the previous item's task is what keeps items from
                    // overlapping. The last item's failure is reported only once another item is
                    // appended.
                    Verify(_taskToCheckForException);

                    try {
                        var queuedTask = taskGenerator();
                        _taskToCheckForException = queuedTask;

                        if (!string.IsNullOrEmpty(debug) && ShowDebug)
                            Console.WriteLine($"SYVATRO_APP: {_debugName} executed: {debug} count: {_currentlyQueued}");
                        return queuedTask;
                    } catch (Exception e) {
                        // A synchronous throw from the generator becomes a faulted task, so the
                        // next Verify reports it the same way as an async failure.
                        Task errorTask = Task.Run(() => throw e);
                        _taskToCheckForException = errorTask;
                        return errorTask;
                    } finally {
                        Interlocked.Decrement(ref _currentlyQueued);

                        if (_currentlyQueued == 0 && !string.IsNullOrEmpty(debug) && ShowDebug)
                            Console.WriteLine("SYVATRO_APP: " + _debugName + " is empty");
                    }
                }); //we ignore the result now as we just want the task to complete
            } finally {
                _queueSemaphore.Release();
            }
        }

        void Verify(Task task)
        {
            if (task == null)
                return;
            try {
                // Wait throws AggregateException if the task is faulted or canceled.
                task.Wait();
            } catch (Exception) {
                // A canceled task has no Exception, so nothing is logged for it.
                if (task.Exception?.InnerExceptions != null) {
                    foreach (var e in task.Exception.InnerExceptions) {
                        Logger?.LogError(e, $"TaskQueue task Exception:{task?.Id}");
                    }

                    // The custom handler is called once with all of the task's inner exceptions,
                    // after they have been logged.
                    CustomExceptionAction?.Invoke(task, task.Exception.InnerExceptions);
                }
            }
        }
        
        /// <summary>
        /// Appends an awaitable task that can also return any type of data. Just provide the desired return-type as the generic argument
        /// </summary>
        public Task<T> AppendWithResult<T>(Func<T> func, string debug = "")
        {
            // Runs func on the thread pool as the queued item.
            return AppendWithResult(() => { return Task.Run(func); }, debug);
        }
        
        public Task<T> AppendWithResult<T>(Func<Task<T>> taskGenerator, string debug = "")
        {
            // The completion source gives the caller a task that finishes with the item's own
            // result, which Append does not return.
            var tcs = new TaskCompletionSource<T>();
            Func<Task<T>> tcsTaskGenerator =CreateTaskCompletionSourceTaskGenerator(taskGenerator, tcs); 
            Append(tcsTaskGenerator, debug);

            return tcs.Task;
        }

        Func<Task<T>> CreateTaskCompletionSourceTaskGenerator<T>(Func<Task<T>> taskGenerator, TaskCompletionSource<T> taskCompletionSource)
        {
            return () => {
                Task<T> task;
                try {
                    task = taskGenerator();
                } catch (Exception e) {
                    taskCompletionSource.SetException(e);
                    // The exception is stored on the completion source and also rethrown, so the
                    // queue logs it through its own error task.
                    throw;
                }
                // A separate task forwards the item's result or exception to the completion
                // source, independently of the queue's own wait in Verify. Cancellation is
                // forwarded as an exception.
                Task.Run(async () => {
                    try {
                        await task;
                        taskCompletionSource.SetResult(task.Result);
                    } catch (Exception e) {
                        taskCompletionSource.SetException(e);
                    }
                });

                return task;
            };
        }
    }
}

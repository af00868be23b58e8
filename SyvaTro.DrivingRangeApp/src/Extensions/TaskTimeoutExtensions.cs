/*
 * Races a task against a delay. If the delay finishes first, TimeoutException is thrown and the
 * task is left running. Otherwise the delay is cancelled and the task is awaited, so its result or
 * exception reaches the caller. For example, with 500 ms a task done in 200 ms returns normally.
 * The generic and non-generic versions behave the same.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class TaskTimeoutExtensions
    {
        public static Task TimeoutAfter(this Task task, int millisecondsTimeout)
        {
            return TimeoutAfter(task, millisecondsTimeout, default(CancellationToken));
        }
        public static async Task TimeoutAfter(this Task task, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            // The linked source lets the caller's token end the delay too. A cancelled delay still
            // wins the race and produces TimeoutException.
            var timeoutCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var completedTask = await Task.WhenAny(task, Task.Delay(millisecondsTimeout, timeoutCancellationTokenSource.Token))
                                          .ConfigureAwait(false);

            if (completedTask == task)
            {
                // Stops the pending delay timer once the task has won.
                timeoutCancellationTokenSource.Cancel();
                // Awaiting the finished task rethrows its fault or cancellation.
                await task.ConfigureAwait(false);
            }
            else
            {
                throw new TimeoutException($"Task timed out after {millisecondsTimeout}ms");
            }
        }

        public static Task<TResult> TimeoutAfter<TResult>(this Task<TResult> task, int millisecondsTimeout)
        {
            return TimeoutAfter(task, millisecondsTimeout, default);
        }
        public static async Task<TResult> TimeoutAfter<TResult>(this Task<TResult> task, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            var timeoutCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var completedTask = await Task.WhenAny(task, Task.Delay(millisecondsTimeout, timeoutCancellationTokenSource.Token))
                                          .ConfigureAwait(false);

            if (completedTask == task)
            {
                timeoutCancellationTokenSource.Cancel();
                // Awaiting the finished task gives its result, or rethrows its exception.
                return await task.ConfigureAwait(false);
            }
            else
            {
                throw new TimeoutException($"Task timed out after {millisecondsTimeout}ms");
            }
        }
    }
}

// Stands in for MvvmCross (not served here): watches a task and reports its failure to a callback.
using System;
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    public sealed class MvxNotifyTask
    {
        private readonly Task _task;

        private MvxNotifyTask(Task task, Action<Exception> onException)
        {
            _task = task;
            Task = WatchAsync(task, onException);
        }

        public bool IsFaulted => _task.IsFaulted;

        public bool IsCanceled => _task.IsCanceled;

        public bool IsSuccessfullyCompleted => _task.Status == TaskStatus.RanToCompletion;

        /// <summary>
        /// Completes when the watched task ends; it never faults, since a failure goes to the
        /// callback instead.
        /// </summary>
        public Task Task { get; }

        public static MvxNotifyTask Create(Task task, Action<Exception> onException = null)
            => new MvxNotifyTask(task, onException);

        private static async Task WatchAsync(Task task, Action<Exception> onException)
        {
            try
            {
                await task;
            }
            catch (Exception exception)
            {
                onException?.Invoke(exception);
            }
        }
    }
}

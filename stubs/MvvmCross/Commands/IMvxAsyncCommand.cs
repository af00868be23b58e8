// Stands in for MvvmCross (not served here): commands whose work is a task.
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);

        /// <summary>
        /// Cancels the token handed to the running executions.
        /// </summary>
        void Cancel();
    }

    public interface IMvxAsyncCommand<T> : IMvxCommand<T>, IMvxAsyncCommand
    {
        Task ExecuteAsync(T parameter);
    }
}

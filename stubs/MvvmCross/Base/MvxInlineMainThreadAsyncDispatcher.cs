// Stands in for MvvmCross (not served here): a console host has no UI thread, so the "main
// thread" is whichever thread asks, and the work runs inline.
using System;
using System.Threading.Tasks;
using Serilog;

namespace MvvmCross.Base
{
    public class MvxInlineMainThreadAsyncDispatcher : IMvxMainThreadAsyncDispatcher
    {
        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
            => ExecuteOnMainThreadAsync(() =>
            {
                action();
                return Task.CompletedTask;
            }, maskExceptions);

        /// <summary>
        /// With maskExceptions, a failure is logged and the returned task still succeeds.
        /// </summary>
        public async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            try
            {
                await action();
            }
            catch (Exception exception) when (maskExceptions)
            {
                Log.Error(exception, "Exception masked on the main thread");
            }
        }
    }
}

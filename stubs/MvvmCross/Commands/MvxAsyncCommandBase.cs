// Stands in for MvvmCross (not served here): running state, cancellation and the concurrency rule
// of async commands.
using System;
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace MvvmCross.Commands
{
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private readonly object _gate = new object();
        private readonly bool _allowConcurrentExecutions;
        private CancellationTokenSource _cancellation;
        private int _running;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions)
        {
            _allowConcurrentExecutions = allowConcurrentExecutions;
        }

        /// <summary>
        /// Without concurrent executions, the command cannot execute while it runs.
        /// </summary>
        protected bool CanRun
        {
            get
            {
                lock (_gate)
                {
                    return _allowConcurrentExecutions || _running == 0;
                }
            }
        }

        public void Cancel()
        {
            lock (_gate)
            {
                _cancellation?.Cancel();
            }
        }

        /// <summary>
        /// A cancellation asked for through Cancel ends the run quietly; other failures reach the
        /// caller.
        /// </summary>
        protected async Task RunAsync(Func<CancellationToken, Task> execute)
        {
            CancellationToken token;
            lock (_gate)
            {
                _cancellation ??= new CancellationTokenSource();
                _running++;
                token = _cancellation.Token;
            }
            RaiseCanExecuteChanged();

            try
            {
                await execute(token);
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
            }
            finally
            {
                lock (_gate)
                {
                    if (--_running == 0)
                    {
                        _cancellation.Dispose();
                        _cancellation = null;
                    }
                }
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// For ICommand.Execute, which cannot wait: a failure is logged.
        /// </summary>
        protected static void FireAndForget(Task execution)
            => execution.ContinueWith(t => Log.Error(t.Exception, "Async command failed"), TaskContinuationOptions.OnlyOnFaulted);
    }
}

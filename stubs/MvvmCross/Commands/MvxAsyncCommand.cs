// Stands in for MvvmCross (not served here): runs its task when it can execute.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>
    /// Async commands with and without a typed parameter route each Execute overload into
    /// ExecuteAsync, which runs the task through RunAsync only when CanExecute holds; Execute
    /// starts it without waiting, so its failures are only logged.
    /// </summary>
    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<CancellationToken, Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : this(_ => execute(), canExecute, allowConcurrentExecutions)
        {
        }

        public MvxAsyncCommand(Func<CancellationToken, Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute() => CanRun && (_canExecute?.Invoke() ?? true);

        public bool CanExecute(object parameter) => CanExecute();

        public Task ExecuteAsync(object parameter = null) => CanExecute() ? RunAsync(_execute) : Task.CompletedTask;

        public void Execute() => FireAndForget(ExecuteAsync());

        public void Execute(object parameter) => Execute();
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, CancellationToken, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : this((parameter, _) => execute(parameter), canExecute, allowConcurrentExecutions)
        {
        }

        public MvxAsyncCommand(Func<T, CancellationToken, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => CanRun && (_canExecute?.Invoke(parameter) ?? true);

        public bool CanExecute(object parameter) => CanExecute(ToParameter<T>(parameter));

        public bool CanExecute() => CanExecute(default(T));

        public Task ExecuteAsync(T parameter) => CanExecute(parameter) ? RunAsync(token => _execute(parameter, token)) : Task.CompletedTask;

        public Task ExecuteAsync(object parameter = null) => ExecuteAsync(ToParameter<T>(parameter));

        public void Execute(T parameter) => FireAndForget(ExecuteAsync(parameter));

        public void Execute(object parameter) => Execute(ToParameter<T>(parameter));

        public void Execute() => Execute(default(T));
    }
}

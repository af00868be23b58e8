using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace SyvaTro.DrivingRangeApp.Helpers
{
        /// <summary>
        /// One instance is meant to be shared by a set of commands: while any wrapped command is
        /// running, the others are ignored.
        /// </summary>
        public class CommandDebouncer
        {
                /// <summary>
                /// Number of wrapped commands running right now; a call only goes ahead when it is
                /// zero.
                /// </summary>
                private int _count;

                /// <summary>
                /// Wrap async commands with this to debounce multiple execution when binding from xaml  
                /// in List.ItemTemplateSelectors, CarouselView.ItemTemplates, and other places where some 
                /// magic causes commands to execute multiple times
                /// </summary>
                private async Task WrapAsyncCommand(Func<Task> commandToWrap)
                {
                        // The check and the increment are two separate steps, so two threads can
                        // both get past this; it stops re-entry on one UI thread, not races.
                        if (_count > 0)
                        {
                                return;
                        }

                        try
                        {
                                // The increment sits inside the try so the finally always balances
                                // it, even when the command throws.
                                Interlocked.Increment(ref _count);
                                // The count stays raised until the whole task has finished, so
                                // re-taps during an await are dropped.
                                await commandToWrap().ConfigureAwait(false);
                        }
                        finally
                        {
                                Interlocked.Decrement(ref _count);
                        }
                }

                /// <summary>
                /// Wrap command, e.g. MvxCommand, with this to debounce multiple execution when binding from xaml  
                /// in List.ItemTemplateSelectors, CarouselView.ItemTemplates, and other places where some 
                /// magic causes commands to execute multiple times
                /// </summary>
                private void WrapCommand(Action commandToWrap)
                {
                        if (_count > 0)
                        {
                                return;
                        }

                        try
                        {
                                Interlocked.Increment(ref _count);
                                commandToWrap();
                        }
                        finally
                        {
                                Interlocked.Decrement(ref _count);
                        }
                }

        public MvxAsyncCommand CreateAsyncCommand(Func<Task> commandTask, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
        {
            // Passing allowConcurrentExecutions does not get past the debounce, because the shared
            // counter still blocks a second run.
            return new MvxAsyncCommand(() => WrapAsyncCommand(commandTask), canExecute, allowConcurrentExecutions);
        }
        
        public MvxAsyncCommand<T> CreateAsyncCommand<T>(Func<T, Task> commandTask, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
        {
            return new MvxAsyncCommand<T>(t => WrapAsyncCommand(() => commandTask(t)), canExecute, allowConcurrentExecutions);
        }

                public MvxCommand CreateCommand(Action commandAction)
                {
                        return new MvxCommand(() => { WrapCommand(commandAction); });
                }
        }
}

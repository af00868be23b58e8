// Stands in for MvvmCross (not served here): what all commands share.
using System;

namespace MvvmCross.Commands
{
    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// A null parameter gives default(T); one of another type throws.
        /// </summary>
        protected static T ToParameter<T>(object parameter) => parameter == null ? default : (T)parameter;
    }
}

// Stands in for MvvmCross (not served here): property change notices, sent through the main-thread
// dispatcher when asked to.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : IMvxNotifyPropertyChanged
    {
        /// <summary>
        /// This starts false, so notices are raised on the calling thread unless a subclass opts
        /// in. MvvmCross instead sets it in the constructor from its settings, whose default raises
        /// on the UI thread.
        /// </summary>
        private bool _alwaysRaiseOnMainThread;

        public event PropertyChangedEventHandler PropertyChanged;

        public void ShouldAlwaysRaiseInpcOnUserInterfaceThread(bool value)
        {
            _alwaysRaiseOnMainThread = value;
        }

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
            => RaisePropertyChanged(this.GetPropertyNameFromExpression(property));

        public Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
            => RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));

        /// <summary>
        /// Unlike MvvmCross, no registered property-change interceptor is consulted here; the event
        /// is always raised.
        /// </summary>
        public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            if (_alwaysRaiseOnMainThread)
                return InvokeOnMainThreadAsync(() => PropertyChanged?.Invoke(this, changedArgs));

            PropertyChanged?.Invoke(this, changedArgs);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Equal values raise nothing and return false.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Runs afterAction only when the value changed, after the notice.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, Action afterAction, [CallerMemberName] string propertyName = null)
        {
            if (!SetProperty(ref storage, value, propertyName))
                return false;

            afterAction?.Invoke();
            return true;
        }

        protected void InvokeOnMainThread(Action action, bool maskExceptions = true)
            => InvokeOnMainThreadAsync(action, maskExceptions);

        protected Task InvokeOnMainThreadAsync(Action action, bool maskExceptions = true)
            => Dispatcher.ExecuteOnMainThreadAsync(action, maskExceptions);

        protected Task InvokeOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
            => Dispatcher.ExecuteOnMainThreadAsync(action, maskExceptions);

        private static IMvxMainThreadAsyncDispatcher Dispatcher
            => Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out IMvxMainThreadAsyncDispatcher dispatcher)
                ? dispatcher
                : new MvxInlineMainThreadAsyncDispatcher();
    }
}

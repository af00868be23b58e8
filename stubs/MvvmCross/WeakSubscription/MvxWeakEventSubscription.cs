// Stands in for MvvmCross (not served here): the source holds this object, which holds the
// handler's owner only weakly; once the owner is collected, the next event unsubscribes.
using System;
using System.Reflection;

namespace MvvmCross.WeakSubscription
{
    public sealed class MvxWeakEventSubscription<TEventArgs> : IDisposable
    {
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly EventHandler<TEventArgs> _staticHandler;
        private readonly Func<TEventArgs, bool> _filter;
        private readonly EventHandler<TEventArgs> _onEvent;
        private Action<EventHandler<TEventArgs>> _remove;

        public MvxWeakEventSubscription(EventHandler<TEventArgs> handler, Action<EventHandler<TEventArgs>> add,
            Action<EventHandler<TEventArgs>> remove, Func<TEventArgs, bool> filter = null)
        {
            if (handler.Target == null)
                _staticHandler = handler;
            else
                _target = new WeakReference(handler.Target);
            _method = handler.Method;
            _filter = filter;
            _remove = remove;
            // One delegate instance, so the source can later remove what it was given.
            _onEvent = OnEvent;
            add(_onEvent);
        }

        private void OnEvent(object sender, TEventArgs args)
        {
            if (_filter != null && !_filter(args))
                return;

            if (_staticHandler != null)
            {
                _staticHandler(sender, args);
                return;
            }

            var target = _target.Target;
            if (target == null)
            {
                Dispose();
                return;
            }

            _method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, new[] { sender, args }, null);
        }

        public void Dispose()
        {
            _remove?.Invoke(_onEvent);
            _remove = null;
        }
    }
}

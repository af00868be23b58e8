using System;
using System.Reflection;

namespace SyvaTro.AppCore.Models.EventService
{
    /// <summary>
    /// Holds a delegate strongly, or holds only a weak reference to its target and rebuilds the
    /// delegate on each read, so the subscriber can be collected.
    /// </summary>
    public class DelegateReference : IDelegateReference
    {
        private readonly Delegate _delegate;
        private readonly WeakReference _weakTarget;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null) throw new ArgumentNullException(nameof(@delegate));

            if (keepReferenceAlive)
            {
                _delegate = @delegate;
                return;
            }

            _weakTarget = new WeakReference(@delegate.Target);
            _method = @delegate.GetMethodInfo();
            _delegateType = @delegate.GetType();
        }

        public Delegate Target
        {
            get
            {
                if (_delegate != null)
                    return _delegate;

                if (_method.IsStatic)
                    return _method.CreateDelegate(_delegateType, null);

                var target = _weakTarget.Target;
                return target == null ? null : _method.CreateDelegate(_delegateType, target);
            }
        }
    }
}

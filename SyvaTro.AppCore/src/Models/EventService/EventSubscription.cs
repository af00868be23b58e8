/*
 * Wraps a subscriber's handler, and in the generic form a payload filter, behind delegate
 * references that may let the subscriber be collected. Each read of Action or Filter goes back to
 * its reference. GetExecutionStrategy captures the delegates once and returns a closure that the
 * event runs with the published arguments, or null when a delegate is gone. InvokeAction is the
 * virtual hook that calls the handler.
 */
using System;

namespace SyvaTro.AppCore.Models.EventService
{
    /// <summary>
    ///  This strategy executes the handler on the publisher's thread.
    /// </summary>
    public class EventSubscription : IEventSubscription
    {
        private readonly IDelegateReference _actionReference;

        public EventSubscription(IDelegateReference actionReference)
        {
            _actionReference = actionReference ?? throw new ArgumentNullException(nameof(actionReference));
        }

        /// <summary>
        /// Null once a weakly held target has been collected.
        /// </summary>
        public Action Action => (Action)_actionReference.Target;

        public TacSubscriptionToken SubscriptionToken { get; set; }

        public bool HasExecutionStrategy => Action != null;

        public virtual Action<object[]> GetExecutionStrategy()
        {
            // Reading into a local lets the closure hold the delegate strongly, so it cannot
            // vanish between the check and the call.
            var action = Action;
            if (action == null)
                return null;

            // The published arguments are ignored, because this handler takes none.
            return arguments => InvokeAction(action);
        }

        public virtual void InvokeAction(Action action)
        {
            action();
        }
    }

    /// <summary>
    ///  This strategy executes the handler on the publisher's thread when the filter accepts the
    ///  payload.
    /// </summary>
    public class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly IDelegateReference _actionReference;
        private readonly IDelegateReference _filterReference;

        public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
        {
            _actionReference = actionReference ?? throw new ArgumentNullException(nameof(actionReference));
            _filterReference = filterReference ?? throw new ArgumentNullException(nameof(filterReference));
        }

        public Action<TPayload> Action => (Action<TPayload>)_actionReference.Target;

        public Predicate<TPayload> Filter => (Predicate<TPayload>)_filterReference.Target;

        public TacSubscriptionToken SubscriptionToken { get; set; }

        public bool HasExecutionStrategy => Action != null && Filter != null;

        public virtual Action<object[]> GetExecutionStrategy()
        {
            // Both delegates are read once, so the null check and the closure see the same
            // instances.
            var action = Action;
            var filter = Filter;
            if (action == null || filter == null)
                return null;

            return arguments =>
            {
                // A null array, an empty one or a null first element becomes default(TPayload),
                // such as 0 for int; a non-null element of another type throws
                // InvalidCastException.
                var argument = arguments != null && arguments.Length > 0 && arguments[0] != null
                    ? (TPayload)arguments[0]
                    : default;
                // A filter that returns false drops the payload without calling the handler.
                if (filter(argument))
                    InvokeAction(action, argument);
            };
        }

        /// <summary>
        /// Virtual, so a subclass can change where or how the handler runs.
        /// </summary>
        public virtual void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            action(argument);
        }
    }
}

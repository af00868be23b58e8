using System;
using System.Threading;

namespace SyvaTro.AppCore.Models.EventService
{
    /// <summary>
    ///  This strategy executes the handler on the UI thread using a SynchronizationContext.
    /// </summary>
    public class DispatcherEventSubscription : EventSubscription
    {
        private readonly SynchronizationContext syncContext;

        public DispatcherEventSubscription(IDelegateReference actionReference, SynchronizationContext context)
            : base(actionReference)
        {
            // Stored as given; both TacPubSubEvent classes check for null before building this.
            syncContext = context;
        }

        public override void InvokeAction(Action action)
        {
            // Post queues the handler and returns, so the publisher never waits for it.
            syncContext.Post((o) => action(), null);
        }
    }

    /// <summary>
    /// This strategy executes the handler on the UI thread using a SynchronizationContext.
    /// </summary>    
    public class DispatcherEventSubscription<TPayload> : EventSubscription<TPayload>
    {
        private readonly SynchronizationContext syncContext;

        public DispatcherEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference,
            SynchronizationContext context) : base(actionReference, filterReference)
        {
            syncContext = context;
        }

        public override void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            // The argument travels as Post's state object and is cast back, so the handler gets
            // the published value.
            syncContext.Post((o) => action((TPayload)o), argument);
        }
    }
}

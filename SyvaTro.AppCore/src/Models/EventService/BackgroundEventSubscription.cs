using System;
using System.Threading.Tasks;

namespace SyvaTro.AppCore.Models.EventService
{
    /// <summary>
    ///  This strategy executes the handler on a background thread using an Action.
    /// </summary>
    public class BackgroundEventSubscription : EventSubscription
    {
        public BackgroundEventSubscription(IDelegateReference actionReference) : base(actionReference)
        {
        }

        public override void InvokeAction(Action action)
        {
            // Task.Run returns at once; the publisher never waits, and the returned task is
            // discarded.
            Task.Run(action);
        }
    }

    /// <summary>
    ///  This strategy executes the handler on a background thread using an Action.
    /// </summary>    
    public class BackgroundEventSubscription<TPayload> : EventSubscription<TPayload>
    {        
        public BackgroundEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference) 
            : base(actionReference, filterReference)
        {}

        public override void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            // Handlers may run concurrently with one another and out of publish order.
            Task.Run(() => action(argument));
        }
    }
}

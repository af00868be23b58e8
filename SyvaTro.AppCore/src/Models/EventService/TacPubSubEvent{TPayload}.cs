using System;
using System.Linq;

namespace SyvaTro.AppCore.Models.EventService
{
    /// <summary>
    ///  Represents the base class for generic events.
    /// </summary>
    /// <typeparam name="TPayload">
    ///  The type of message that will be passed to subscribers. 
    /// </typeparam>
    /// <remarks>
    ///  This class keeps a list of subscribers and their subscription details (e.g. reference, delivery thread, 
    ///  filter...). It is the developer's choice to create a class that inherits from PubSubEvent.
    /// </remarks>
    public partial class TacPubSubEvent<TPayload> : BaseEvent
    {
        /// <summary>
        /// Subscribe a delegate based subscriber to receive notifications
        /// from the event.
        /// </summary>
        /// <param name="action">The subscriber that handles the event.</param>        
        /// <returns>TacSubscriptionToken. The subscribed token. This can be used under normal circumstances as a weak reference
        /// subscription and hence the user need not unsubscribe from the event; the user can let the subscription submitted
        /// go out of scope and the subscription is auto-handled. However, if the user wishes to be explicitly unsubscribe, then
        /// this token can be used to call Unsubscribe() or can be handed off to other users so that they can unsubscribe.</returns>
        /// <exception cref="ArgumentNullException">
        ///  When <see cref="action"/> is null.
        /// </exception>
        public TacSubscriptionToken Subscribe(Action<TPayload> action)
        {
            // Defaults to publisher-thread delivery without keeping the subscriber alive and with
            // no filter.
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        public TacSubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false);
        }

        public TacSubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        public TacSubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption,
            bool keepSubscriberReferenceAlive)
        {
            // With no filter, every payload is delivered.
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public virtual TacSubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption,
            bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            var actionDelegateReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            IDelegateReference filterDelegateReference;

            // A caller's filter is held with the same reference strength as the action.
            if (filter != null)
            {
                filterDelegateReference = new DelegateReference(filter, keepSubscriberReferenceAlive);
            }
            else
            {
                // The default filter accepts every payload and is always held with keepAlive true,
                // whatever the caller chose.
                filterDelegateReference = new DelegateReference(new Predicate<TPayload>(c => true), true);
            }

            var subscription = default(EventSubscription<TPayload>);
            switch (threadOption)
            {
                case ThreadOption.PublisherThread:
                    subscription = new EventSubscription<TPayload>(
                        actionDelegateReference, filterDelegateReference);
                    break;
                case ThreadOption.BackgroundThread:
                    subscription = new BackgroundEventSubscription<TPayload>(
                        actionDelegateReference, filterDelegateReference);
                    break;
                case ThreadOption.UIThread:
                    // UI delivery needs SynchronizationContext set on this event; without it,
                    // subscribing fails at once.
                    if (SynchronizationContext == null)
                    {
                        throw new InvalidOperationException("EventAggregatorNotConstructedOnUIThread");
                    }

                    subscription = new DispatcherEventSubscription<TPayload>(
                        actionDelegateReference, filterDelegateReference, SynchronizationContext);
                    break;
                // Values outside the known options fall back to publisher-thread delivery.
                default:
                    subscription = new EventSubscription<TPayload>(
                        actionDelegateReference, filterDelegateReference);
                    break;
            }

            // The returned token unsubscribes when disposed.
            return InternalSubscribe(subscription);
        }

        /// <summary>        
        /// Publishes the Event.
        /// </summary>
        /// <param name="payload">Message.</param>
        /// <remarks>
        /// The Publish method will cause RaiseEvent to happen against all Subscriptions.
        /// </remarks>
        public virtual void Publish(TPayload payload)
        {
            // Always passed as a one-element array, even when the payload is null or is itself an
            // array.
            InternalPublish(payload);
        }

        /// <summary>        
        /// Remove first handler from an subscriber.
        /// </summary>
        /// <param name="subscriber"></param>        
        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            // Removes only the first subscription whose handler matches; call again to remove
            // duplicates.
            lock (_lockObject)
            {
                var eventSubscription = Subscriptions.Cast<EventSubscription<TPayload>>()
                    .FirstOrDefault(evt => evt.Action == subscriber);

                if (eventSubscription != null)
                {
                    Subscriptions.Remove(eventSubscription);
                }
            }
        }

        /// <summary>
        /// Returns if an subscriber has any registered handlers and the action has not been collected
        /// </summary>
        /// <returns></returns>        
        public virtual bool Contains(Action<TPayload> subscriber)
        {
            IEventSubscription eventSubscription;
            lock (_lockObject)
            {
                // The cast holds for every subscription made by Subscribe above, since all of them
                // derive from EventSubscription<TPayload>.
                eventSubscription = Subscriptions.Cast<EventSubscription<TPayload>>()
                    .FirstOrDefault(evt => evt.Action == subscriber);
            }

            return eventSubscription != null;
        }
    }
}

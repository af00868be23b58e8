using System;
using System.Linq;

namespace SyvaTro.AppCore.Models.EventService
{
    /// <summary>
    ///  Represents the base class for PubSubEvents
    /// </summary>
    /// <remarks>
    ///  This class handles subscriptions and publications to the event. Actual events should subclass it, providing
    ///  any additional specific implementation required.
    /// </remarks>
    public partial class TacPubSubEvent : BaseEvent
    {
        /// <summary>
        /// Subscribe a delegate based subscriber (Delegate=TAction)
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <returns>TacSubscriptionToken. The subscribed token. This can be used under normal circumstances as a weak reference
        /// subscription and hence the user need not unsubscribe from the event; the user can let the subscription submitted
        /// go out of scope and the subscription is auto-handled. However, if the user wishes to be explicitly unsubscribe, then
        /// this token can be used to call Unsubscribe() or can be handed off to other users so that they can unsubscribe.</returns>
        /// <exception cref="ArgumentNullException">
        ///  When <see cref="action"/> is null.
        /// </exception>
        public TacSubscriptionToken Subscribe(Action action)
        {
            // Defaults to publisher-thread delivery without keeping the subscriber alive.
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        /// <summary>
        /// Subscribe a delegate based subscriber (Delegate=TAction)
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <param name="threadOption">The Threadoption describing what thread the action should be dispatched on</param>
        /// <returns>TacSubscriptionToken. The subscribed token. This can be used under normal circumstances as a weak reference
        /// subscription and hence the user need not unsubscribe from the event; the user can let the subscription submitted
        /// go out of scope and the subscription is auto-handled. However, if the user wishes to be explicitly unsubscribe, then
        /// this token can be used to call Unsubscribe() or can be handed off to other users so that they can unsubscribe.</returns>
        /// <exception cref="ArgumentNullException">
        ///  When <see cref="action"/> is null.
        /// </exception>
        public TacSubscriptionToken Subscribe(Action action, ThreadOption threadOption)
        {
            // Same as passing keepSubscriberReferenceAlive as false.
            return Subscribe(action, threadOption, false);
        }

        /// <summary>
        /// Subscribe a delegate based subscriber (Delegate=TAction)
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <param name="keepSubscriberReferenceAlive">If true, keeps a reference to the subscriber so it does not get garbage collected</param>
        /// <returns>TacSubscriptionToken. The subscribed token. This can be used under normal circumstances as a weak reference
        /// subscription and hence the user need not unsubscribe from the event; the user can let the subscription submitted
        /// go out of scope and the subscription is auto-handled. However, if the user wishes to be explicitly unsubscribe, then
        /// this token can be used to call Unsubscribe() or can be handed off to other users so that they can unsubscribe.</returns>
        /// <exception cref="ArgumentNullException">
        ///  When <see cref="action"/> is null.
        /// </exception>
        public TacSubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive)
        {
            // Always publisher-thread delivery; only the reference strength is chosen.
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// Subscribe a delegate based subscriber (Delegate=TAction)
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <param name="threadOption">The Threadoption describing what thread the action should be dispatched on</param>
        /// <param name="keepSubscriberReferenceAlive">If true, keeps a reference to the subscriber so it does not get garbage collected</param>
        /// <returns>TacSubscriptionToken. The subscribed token. This can be used under normal circumstances as a weak reference
        /// subscription and hence the user need not unsubscribe from the event; the user can let the subscription submitted
        /// go out of scope and the subscription is auto-handled. However, if the user wishes to be explicitly unsubscribe, then
        /// this token can be used to call Unsubscribe() or can be handed off to other users so that they can unsubscribe.</returns>
        /// <exception cref="ArgumentNullException">
        ///  When <see cref="action"/> is null.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///  SynchronizationContext.Current is null. This can occur if the TacEventAggregator is constructed
        ///  on a thread that has no SynchonizationContext set.
        /// </exception>
        public virtual TacSubscriptionToken Subscribe(Action action, ThreadOption threadOption,
            bool keepSubscriberReferenceAlive)
        {
            // The keep-alive flag goes to the delegate reference; with false the subscriber is not
            // held alive.
            var actionDelegateReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            EventSubscription subscription;
            switch (threadOption)
            {
                case ThreadOption.PublisherThread:
                    subscription = new EventSubscription(actionDelegateReference);
                    break;
                case ThreadOption.BackgroundThread:
                    subscription = new BackgroundEventSubscription(actionDelegateReference);
                    break;
                case ThreadOption.UIThread:
                    // UI delivery needs SynchronizationContext set on this event; without it,
                    // subscribing fails at once rather than later at publish.
                    if (SynchronizationContext == null)
                    {
                        throw new InvalidOperationException("EventAggregatorNotConstructedOnUIThread");
                    }
                    
                    subscription = new DispatcherEventSubscription(actionDelegateReference, SynchronizationContext);
                    break;
                // Values outside the known options fall back to publisher-thread delivery.
                default:
                    subscription = new EventSubscription(actionDelegateReference);
                    break;
            }
            
            // The returned token unsubscribes when disposed.
            return InternalSubscribe(subscription);
        }

        /// <summary>        
        /// Publish.
        /// </summary>
        public virtual void Publish()
        {
            // Strategies are invoked in subscription order; background and UI handlers are only
            // queued at that point.
            InternalPublish();
        }

        /// <summary>        
        /// Remove first handler from an subscriber.
        /// </summary>        
        public virtual void Unsubscribe(Action subscriber)
        {
            // Removes only the first subscription whose handler matches; call again to remove
            // duplicates.
            lock (_lockObject)
            {
                // The cast holds for every subscription made by Subscribe above, since all of them
                // derive from EventSubscription.
                var eventSubscription = Subscriptions.Cast<EventSubscription>()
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
        public virtual bool Contains(Action subscriber)
        {
            // True only while a subscription for this delegate is still in the list.
            IEventSubscription eventSubscription;
            lock (_lockObject)
            {
                eventSubscription = Subscriptions.Cast<EventSubscription>()
                    .FirstOrDefault(evt => evt.Action == subscriber);
            }

            return eventSubscription != null;
        }
    }
}

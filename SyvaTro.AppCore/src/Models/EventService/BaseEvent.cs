/*
 * Keeps the subscriptions of an event in a list guarded by one lock object that derived events
 * share. Subscribing gives each subscription a token whose dispose callback is Unsubscribe.
 * Publishing first prunes subscriptions that have no execution strategy, then takes each remaining
 * strategy and invokes it with the arguments. Removal finds the subscription by its token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SyvaTro.AppCore.Models.EventService
{
    public abstract class BaseEvent
    {
        /// <summary>
        /// The lock covers only handing out the list reference. Callers that iterate or change the
        /// list take _lockObject themselves, as the derived events do.
        /// </summary>
        protected ICollection<IEventSubscription> Subscriptions
        {
            get
            {
                lock (_lockObject)
                {
                    return _subscriptions;
                }
            }
        }

        /// <summary>
        /// Guards the subscription list; derived events take it too when they read or change
        /// Subscriptions.
        /// </summary>
        protected readonly object _lockObject = new object();

        public SynchronizationContext SynchronizationContext { get; set; }

        private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

        protected virtual TacSubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            if (eventSubscription == null) throw new ArgumentNullException(nameof(eventSubscription));

            // The token is set before the subscription is added, so Unsubscribe can find it as
            // soon as it is in the list.
            eventSubscription.SubscriptionToken = new TacSubscriptionToken(Unsubscribe);
            lock (_lockObject)
            {
                Prune();
                _subscriptions.Add(eventSubscription);
            }

            return eventSubscription.SubscriptionToken;
        }

        protected virtual void InternalPublish(params object[] arguments)
        {
            // Prune takes the same lock. Monitor locks are reentrant, so InternalSubscribe can
            // also call it while already holding the lock.
            Prune();
            
            lock (_lockObject)
            {
                var executionStrategies = from subscription in _subscriptions select subscription.GetExecutionStrategy();

                // ToArray runs the query before any handler runs. A handler on the same thread can
                // then subscribe or unsubscribe without breaking this loop.
                foreach (var executionStrategy in executionStrategies.ToArray())
                {
                    executionStrategy?.Invoke(arguments);
                }
            }
        }

        public virtual void Unsubscribe(TacSubscriptionToken token)
        {
            lock (_lockObject)
            {
                // TacSubscriptionToken defines no == operator, so this match is by reference.
                // Contains below matches with Equals instead.
                var subscription = _subscriptions.FirstOrDefault(evt => evt.SubscriptionToken == token);

                if (subscription != null)
                {
                    _subscriptions.Remove(subscription);
                }
            }
        }

        public virtual bool Contains(TacSubscriptionToken token)
        {
            bool contains;
            lock (_lockObject)
            {
                contains = _subscriptions.Any(evt => evt.SubscriptionToken.Equals(token));
            }

            return contains;
        }

        private void Prune()
        {
            lock (_lockObject)
            {
                // The loop walks a copy, so removing entries from the list does not invalidate it.
                foreach (var subscription in _subscriptions.ToArray())
                {
                    if (!subscription.HasExecutionStrategy)
                    {
                        _subscriptions.Remove(subscription);
                    }
                }
            }
        }
    }
}

using System;

namespace SyvaTro.AppCore.Models.EventService
{
    /// <summary>
    /// One subscriber of an event, with the token that removes it.
    /// </summary>
    public interface IEventSubscription
    {
        TacSubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// False once the subscriber's delegates are gone; the event then drops the subscription.
        /// </summary>
        bool HasExecutionStrategy { get; }

        /// <summary>
        /// The action that delivers the published arguments, or null once the subscriber is gone.
        /// </summary>
        Action<object[]> GetExecutionStrategy();
    }
}

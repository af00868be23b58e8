/*
 * Identifies one subscription by a fresh Guid and unsubscribes it when disposed, by calling the
 * action given at construction with itself. Equality and the hash code use only the Guid.
 */
using System;

namespace SyvaTro.AppCore.Models.EventService
{
    /// <summary>
    ///  Represents a subscription to an event
    /// </summary>
    /// <remarks>
    ///  This class is used in conjunction with <seealso cref="BaseEvent.Unsubscribe(TacSubscriptionToken)"/>.
    ///  Disposing this <see cref="TacSubscriptionToken"/> unsubscribes the attached event.
    /// </remarks>
    public class TacSubscriptionToken : IDisposable, IEquatable<TacSubscriptionToken>
    {
        private readonly Guid _token;
        private Action<TacSubscriptionToken> _unsubscribeAction;

        public TacSubscriptionToken(Action<TacSubscriptionToken> unsubscribeAction)
        {
            _unsubscribeAction = unsubscribeAction;
            _token = Guid.NewGuid();
        }

        public bool Equals(TacSubscriptionToken other)
        {
            if (other == null)
            {
                return false;
            }

            return _token.Equals(other._token);
        }

        public override bool Equals(object obj)
        {
            // This is a reference comparison, because the class defines no == operator.
            if (this == obj)
                return true;

            return Equals(obj as TacSubscriptionToken);
        }

        public override int GetHashCode()
        {
            return _token.GetHashCode();
        }

        public virtual void Dispose()
        {
            // The action is cleared after its first call, so a second Dispose does nothing except
            // the finalizer suppression.
            if (_unsubscribeAction != null)
            {
                _unsubscribeAction(this);
                _unsubscribeAction = null;
            }

            GC.SuppressFinalize(this);
        }
    }
}

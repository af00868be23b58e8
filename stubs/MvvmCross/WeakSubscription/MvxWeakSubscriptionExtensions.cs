// Stands in for MvvmCross (not served here): event subscriptions that do not keep the handler's
// owner alive. Disposing the returned object ends the subscription.
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using MvvmCross.Base;

namespace MvvmCross.WeakSubscription
{
    public static class MvxWeakSubscriptionExtensions
    {
        public static IDisposable WeakSubscribe(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler)
            => new MvxWeakEventSubscription<PropertyChangedEventArgs>(handler,
                h => source.PropertyChanged += h.Invoke, h => source.PropertyChanged -= h.Invoke);

        /// <summary>
        /// Only changes of the named property reach the handler (and those naming no property).
        /// </summary>
        public static IDisposable WeakSubscribe<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, EventHandler<PropertyChangedEventArgs> handler)
        {
            var propertyName = source.GetPropertyNameFromExpression(property);
            return new MvxWeakEventSubscription<PropertyChangedEventArgs>(handler,
                h => source.PropertyChanged += h.Invoke, h => source.PropertyChanged -= h.Invoke,
                args => string.IsNullOrEmpty(args.PropertyName) || args.PropertyName == propertyName);
        }

        public static IDisposable WeakSubscribe(this INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> handler)
            => new MvxWeakEventSubscription<NotifyCollectionChangedEventArgs>(handler,
                h => source.CollectionChanged += h.Invoke, h => source.CollectionChanged -= h.Invoke);
    }
}

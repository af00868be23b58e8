/*
 * Wraps an object's PropertyChanged event as an Rx observable. The handler is attached on each
 * subscription and detached when that subscription is disposed.
 */
using System;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Linq;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class ObservableExtensions
    {
        public static IObservable<EventPattern<PropertyChangedEventArgs>> ObservePropertyChanged(this INotifyPropertyChanged subject)
        {
            return Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                x => subject.PropertyChanged += x,
                x => subject.PropertyChanged -= x
            );
        }
    }
}

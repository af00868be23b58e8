/*
 * Turns a view's Click event into an observable of its EventArgs. The handler is attached on each
 * subscription and removed when that subscription is disposed.
 */
using System;
using System.Reactive.Linq;
using Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class RxViewExtensions
    {
        public static IObservable<EventArgs> ObservableFromClick(this View view)
        {
            return Observable.FromEventPattern<EventHandler, EventArgs>(
                handler => view.Click += handler,
                handler => view.Click -= handler).Select(x => x.EventArgs);
        }
    }
}

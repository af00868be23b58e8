/*
 * A SwitchCompat that forwards each checked-state change to a bindable IMvxCommand<bool>. Every
 * constructor subscribes the switch to its own CheckedChange event through an MvvmCross weak
 * subscription. The handler drops an event when the switch is disposed, when its hosting activity
 * is finishing or destroyed, or when the view is not shown. Dispose ends the subscription and sets
 * a flag so that later events are ignored.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MvvmCross.Commands;
using MvvmCross.WeakSubscription;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    [global::Android.Runtime.Register("syvatro.drivingrangeapp.views.QuavitoSwitchCompat")]
    public class QuavitoSwitchCompat : SwitchCompat
    {
        private bool _isDisposed;
        /// <summary>
        /// This is the handle returned by WeakSubscribe. Disposing it detaches the handler.
        /// </summary>
        private readonly IDisposable _subscription;

        public IMvxCommand<bool> ValueChangedCommand { get; set; }

        /// <summary>
        /// The runtime uses this constructor when it wraps an existing Java instance. It subscribes
        /// as well, so wrapped instances also forward changes.
        /// </summary>
        protected QuavitoSwitchCompat(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _subscription?.Dispose();
            _subscription = EnsureSubscription();
        }

        /// <summary>
        /// Chains to the two-argument constructor, which sets up the subscription.
        /// </summary>
        public QuavitoSwitchCompat(Context context) : this(context, null)
        {
        }

        public QuavitoSwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _subscription?.Dispose();
            _subscription = EnsureSubscription();
        }

        public QuavitoSwitchCompat(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _subscription?.Dispose();
            _subscription = EnsureSubscription();
        }

        public void SetValueChangedCommand(IMvxCommand<bool> valueChangedCommand)
        {
            ValueChangedCommand = valueChangedCommand;
        }

        private IDisposable EnsureSubscription()
        {
            return this.WeakSubscribe<QuavitoSwitchCompat, CompoundButton.CheckedChangeEventArgs>(nameof(CheckedChange), CompoundButtonOnCheckedChange);
        }

        private void CompoundButtonOnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (_isDisposed)
                return;

            if (sender is QuavitoSwitchCompat switchCompat && switchCompat.Context is global::Android.App.Activity activity && activity.IsActivityDead())
                return;

            var isChecked = e.IsChecked;
            // IsShown is true only when this view and all its ancestors are visible, so changes
            // made while the switch is hidden do not reach the command.
            if (ValueChangedCommand?.CanExecute(isChecked) == true && IsShown)
                ValueChangedCommand.Execute(isChecked);
        }

        /// <summary>
        /// Repeated calls do nothing. The subscription is released only on the managed disposing
        /// path. The flag is set before the base dispose runs, so the handler ignores any event
        /// raised during or after it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
                _subscription.Dispose();

            _isDisposed = true;

            base.Dispose(disposing);
        }
    }
}

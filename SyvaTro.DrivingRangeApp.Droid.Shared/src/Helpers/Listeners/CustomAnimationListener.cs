/*
 * A Java-backed animator listener that re-raises each of the four animator callbacks as a .NET
 * event. The sender is the view given to the constructor and the event arguments are null.
 */
using System;
using Android.Animation;
using Android.Runtime;
using Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners
{
    public class CustomAnimationListener : Java.Lang.Object, Animator.IAnimatorListener
    {
        private readonly View _view;

        public event EventHandler OnAnimationCancelEvent;
        public event EventHandler OnAnimationEndEvent;
        public event EventHandler OnAnimationRepeatEvent;
        public event EventHandler OnAnimationStartEvent;

        /// <summary>
        /// A listener built this way raises its events with a null sender.
        /// </summary>
        public CustomAnimationListener()
        {
        }

        /// <summary>
        /// This constructor is used by the runtime when it wraps an existing Java instance of the
        /// listener.
        /// </summary>
        protected CustomAnimationListener(IntPtr javaReference, JniHandleOwnership transfer):base(javaReference, transfer)
        {
        }

        public CustomAnimationListener(View view)
        {
            _view = view;
        }

        public void OnAnimationCancel(Animator animation)
        {
            OnAnimationCancelEvent?.Invoke(_view, null);
        }

        public void OnAnimationEnd(Animator animation)
        {
            OnAnimationEndEvent?.Invoke(_view, null);
        }

        public void OnAnimationRepeat(Animator animation)
        {
            OnAnimationRepeatEvent?.Invoke(_view, null);
        }

        public void OnAnimationStart(Animator animation)
        {
            OnAnimationStartEvent?.Invoke(_view, null);
        }
    }
}

/*
 * Reports a MotionLayout drawer's progress through one handler. Progress values are passed on
 * while the transition runs. On completion the handler gets exactly 1 or 0.
 */
using System;
using AndroidX.ConstraintLayout.Motion.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners
{
    public class DrawerTransitionListener : Java.Lang.Object, MotionLayout.ITransitionListener
    {
        private readonly EventHandler<float> _onTransitionChanged;

        public DrawerTransitionListener(EventHandler<float> onTransitionChanged)
        {
            _onTransitionChanged = onTransitionChanged;
        }

        public void OnTransitionChange(MotionLayout motionLayout, int startId, int endId, float progress)
        {
            _onTransitionChanged(this, progress);
        }

        public void OnTransitionCompleted(MotionLayout motionLayout, int currentId)
        {
            // Only the end state counts as 1; completing at any other state, such as the start,
            // reports 0.
            var value = currentId == Resource.Id.end ? 1 : 0;
            _onTransitionChanged(this, value);
        }

        public void OnTransitionStarted(MotionLayout motionLayout, int startId, int endId) { }

        public void OnTransitionTrigger(MotionLayout motionLayout, int startId, bool positive, float progress) { }
    }
}

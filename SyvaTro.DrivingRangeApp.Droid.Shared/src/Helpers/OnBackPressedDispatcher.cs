/*
 * A back-press callback that runs the action given to it. The enabled flag passed to the
 * constructor decides whether the activity's dispatcher routes back presses here.
 */
using System;
using AndroidX.Activity;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers
{
    public class OnBackPressedDispatcher : OnBackPressedCallback
    {
        private readonly Action _onBackPressedAction;

        public OnBackPressedDispatcher(bool enabled, Action onBackPressedAction) : base(enabled)
        {
            _onBackPressedAction = onBackPressedAction;
        }

        public override void HandleOnBackPressed()
        {
            _onBackPressedAction();
        }
    }
}

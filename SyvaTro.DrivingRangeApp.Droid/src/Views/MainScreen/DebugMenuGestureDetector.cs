/*
 * Listens for fling gestures. Only while the resolved debug settings report debugging enabled, it
 * tells the supplied callback whether the fling moved left, which is a negative horizontal
 * velocity.
 */
using System;
using Android.Views;
using MvvmCross;
using SyvaTro.DrivingRangeApp.Debugging.Services;
namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen 
{
    public class DebugMenuGestureDetector : GestureDetector.SimpleOnGestureListener
    {
        readonly IDebugSettingsService _debugSettingsService;
        readonly Action<bool> _onFlingAction;

        public DebugMenuGestureDetector(Action<bool> onFlingAction)
        {
            Mvx.IoCProvider.TryResolve<IDebugSettingsService>(out _debugSettingsService);
            _onFlingAction = onFlingAction;
        }

        public override bool OnFling (MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            if(_debugSettingsService.IsDebugEnabled)
                _onFlingAction(velocityX < 0);

            // Returns true whether or not the callback ran, so the fling counts as handled either
            // way.
            return true;
        }
    }
}

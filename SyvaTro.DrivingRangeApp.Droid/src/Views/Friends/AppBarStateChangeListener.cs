/*
 * Converts an AppBarLayout's vertical scroll offset into an Expanded, Collapsed or Idle state and
 * a collapse fraction from 0 to 1. The state callback fires only when the state differs from the
 * one stored on the previous call. The offset callback fires only when the fraction differs from
 * the previous one, and it receives the state already updated for that call.
 */
using System;
using Google.Android.Material.AppBar;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Friends
{
    public class AppBarStateChangeListener : Java.Lang.Object, AppBarLayout.IOnOffsetChangedListener
    {
        public enum State
        {
            Expanded = 0,
            Collapsed = 1,
            Idle = 2
        }

        private float _currentOffset;

        private readonly Action<AppBarLayout, State> _onStateChanged;
        private readonly Action<State, float> _onOffsetChanged;

        /// <summary>
        /// Starting as Idle means the first offset of 0 reports Expanded, while a first offset
        /// partway through the scroll reports nothing.
        /// </summary>
        private State _currentState = State.Idle;

        public AppBarStateChangeListener(Action<AppBarLayout, State> onStateChanged, Action<State, float> onOffsetChanged)
        {
            _onStateChanged = onStateChanged;
            _onOffsetChanged = onOffsetChanged;
        }

        public void OnOffsetChanged(AppBarLayout appBarLayout, int verticalOffset)
        {
            if (verticalOffset == 0)
            {
                if (_currentState != State.Expanded)
                {
                    _onStateChanged(appBarLayout, State.Expanded);
                }
                _currentState = State.Expanded;
            }
            else if (Math.Abs(verticalOffset) >= appBarLayout.TotalScrollRange)
            {
                if (_currentState != State.Collapsed)
                {
                    _onStateChanged(appBarLayout, State.Collapsed);
                }
                _currentState = State.Collapsed;
            }
            else
            {
                if (_currentState != State.Idle)
                {
                    _onStateChanged(appBarLayout, State.Idle);
                }
                _currentState = State.Idle;
            }

            // Offsets run from 0 to minus TotalScrollRange, so -150 against a range of 300 gives
            // 0.5.
            var offset = Math.Abs(verticalOffset / (float)appBarLayout.TotalScrollRange);

            // _currentOffset starts at 0, so a bar first seen fully expanded triggers no offset
            // callback.
            if (offset != _currentOffset)
            {
                _currentOffset = offset;
                _onOffsetChanged(_currentState, offset);
            }
        }

        /// <summary>
        /// Returns the last fraction passed to the offset callback, or 0 before any change.
        /// </summary>
        public float GetCurrentOffset()
        {
            return _currentOffset;
        }
    }
}

/*
 * Runs an action when a set number of taps arrive within a time window, 3 taps within 1500 ms by
 * default. The tap times are kept in a list that acts as a sliding window.
 */
using System;
using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners
{
    public class MultipleTapGestureListener
    {
        private readonly List<DateTime> _clicks = new List<DateTime>();

        private readonly Action<object> _action;
        private readonly int _numberOfTaps;
        private readonly double _timeAvailableToCaptureTapSequence;

        public MultipleTapGestureListener(Action<object> action, int numberOfTaps = 3, double timeAvailableToCaptureTapSequence = 1500)
        {
            _action = action;
            _numberOfTaps = numberOfTaps;
            _timeAvailableToCaptureTapSequence = timeAvailableToCaptureTapSequence;
        }

        public void OnTap(object sender, EventArgs e)
        {
            var clickTime = DateTime.Now;
            _clicks.Add(clickTime);
            // The span is measured from the oldest tap still kept.
            var duration = clickTime.Subtract(_clicks[0]).TotalMilliseconds;

            if (_clicks.Count < _numberOfTaps)
            {
                return;
            }

            // With the defaults, taps at 0, 600 and 1200 ms span 1200 ms and fire the action. Taps
            // at 0, 900 and 1800 ms span 1800 ms, so the oldest is dropped and the window restarts
            // at 900.
            if (duration < _timeAvailableToCaptureTapSequence)
            {
                _clicks.Clear();
                _action(sender);
            }
            else
            {
                if (_clicks.Count > 0)
                {
                    _clicks.RemoveAt(0);
                }
            }
        }
    }
}

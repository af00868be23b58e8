/*
 * Tracks whether a time limit has been reached. Exceed sets the flag directly, and Reset
 * recomputes it from a new time.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Models.Membership
{
    public class TimeThreshold
    {
        #region Constructors

        public TimeThreshold(TimeSpan time)
        {
            this.Time = time;
        }

        #endregion Constructors

        #region Properties

        public bool IsExceeded { get; private set; }
        public TimeSpan Time { get; }

        #endregion Properties

        #region Methods

        public void Exceed()
        {
            this.IsExceeded = true;
        }

        public void Reset(TimeSpan time)
        {
            // Compares whole minutes after truncation. With Time at 10 minutes, Reset(9m50s) gives
            // 9 ≤ 10 and sets the flag, while Reset(11m) clears it.
            this.IsExceeded = (int)time.TotalMinutes <= (int)this.Time.TotalMinutes;
        }

        #endregion Methods
    }
}

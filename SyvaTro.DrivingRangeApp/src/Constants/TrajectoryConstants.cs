/*
 * Timings for a live trajectory animation: a 0.8-second delay and a 25-second maximum duration.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class TrajectoryConstants
    {
        public static TimeSpan LiveTrajectoryAnimationDelay { get; } = TimeSpan.FromSeconds(0.8f);
        public static TimeSpan LiveTrajectoryMaxAnimationDuration { get; } = TimeSpan.FromSeconds(25);
    }
}

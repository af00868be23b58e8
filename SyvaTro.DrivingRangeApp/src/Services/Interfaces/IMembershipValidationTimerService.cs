/*
 * Counts down to an optional expiry time for an activity type, can be stopped, and is disposable.
 */
using System;
using SyvaTro.DrivingRangeApp.Constants;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IMembershipValidationTimerService : IDisposable
    {
        void Countdown(DateTime? expiresAt, ActivityType activityType);
        void Stop();
    }
}

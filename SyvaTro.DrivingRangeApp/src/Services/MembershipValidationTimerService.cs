/*
 * Tracks how long a membership for one activity type has left and publishes events as expiry nears
 * and arrives. Countdown stores the activity type and expiry, publishes an under-one-hour event
 * when due, resets the shared thresholds and starts the countdown timer. From then on the timer's
 * Tick and CountdownCompleted events drive the work. Each crossed threshold, and completion
 * itself, first asks the site service whether the membership was renewed, and publishes its event
 * only if it was not. A detected renewal restarts the timer from the new expiry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events.Memberships;
using SyvaTro.DrivingRangeApp.Models.Membership;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Membership;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public sealed class MembershipValidationTimerService : IMembershipValidationTimerService, IDisposable
    {
        /// <summary>
        /// Resolved from the MvvmCross IoC provider on first use in HasUserRenewedMembership, not
        /// through the constructor.
        /// </summary>
        private readonly Lazy<ISiteService> _siteService = new Lazy<ISiteService>(() => Mvx.IoCProvider.Resolve<ISiteService>());

        private ActivityType _activityType;
        /// <summary>
        /// Last expiry taken in by GetTimeToExpire; HasUserRenewedMembership compares the server's
        /// expiry with it to detect a renewal.
        /// </summary>
        private DateTime _expiresAt;
        private readonly ICountdownTimer _timer;
        private readonly IQuavitoEventService _eventService;
        private readonly ITimeThresholdsSupplier _thresholdsSupplier;
        private readonly IDateTimeProvider _dateTimeProvider;

        public MembershipValidationTimerService(
            ICountdownTimer timer,
            IQuavitoEventService eventService,
            ITimeThresholdsSupplier thresholdsSupplier,
            IDateTimeProvider dateTimeProvider)
        {
            _timer = timer;
            _eventService = eventService;
            _thresholdsSupplier = thresholdsSupplier;
            _dateTimeProvider = dateTimeProvider;
            _timer.Tick += Tick;
            _timer.CountdownCompleted += OnCountdownCompleted;
        }

        public void Countdown(DateTime? expiresAt, ActivityType activityType)
        {
            _activityType = activityType;
            var timeToExpire = GetTimeToExpire(expiresAt);

            // A null expiry gives TimeSpan.Zero and a past expiry gives a negative span, so both
            // publish this event before the timer starts.
            if (timeToExpire < TimeSpan.FromHours(1))
            {
                _eventService.GetEvent<MembershipsExpiresInOneHourEvent>().Publish(new TimeLeftEventArgs(timeToExpire));
            }

            StartTimer(timeToExpire);
        }

        public void Stop()
        {
            _timer.Stop();
        }

        private async void Tick(object sender, TimeLeftEventArgs e)
        {
            foreach (var threshold in _thresholdsSupplier.TimeThresholds.Where(a => !a.IsExceeded))
            {
                // Every pending threshold at or above the time left fires in the same tick: with
                // thresholds of 10 and 5 minutes and 4 minutes left, both are exceeded here in
                // turn, each with its own renewal check.
                if (threshold.Time >= e.TimeLeft)
                {
                    threshold.Exceed();
                    if (!await HasUserRenewedMembership().ConfigureAwait(false))
                    {
                        var eventArgs = new MembershipExpirationTimeThresholdExceededEventArgs() { TimeThreshold = threshold };
                        _eventService.GetEvent<MembershipExpirationTimeThresholdExceededEvent>().Publish(eventArgs);
                    }
                    else
                    {
                        // A renewal has already reset the thresholds and restarted the timer, so
                        // the rest of this pass is skipped.
                        break;
                    }
                }
            }
        }

        private async void OnCountdownCompleted(object sender, EventArgs e)
        {
            if (!await HasUserRenewedMembership().ConfigureAwait(false))
            {
                _eventService.GetEvent<MembershipExpiredEvent>().Publish();
            }
        }

        private async Task<bool> HasUserRenewedMembership(CancellationToken cancellationToken = default)
        {
            var membership = await _siteService.Value.GetSiteMembership(cancellationToken).ConfigureAwait(false);

            // Missing membership data counts as not renewed but leaves the timer running.
            if (membership == null)
            {
                return false;
            }

            var (active, expiresAt) = membership.HasActiveMembershipForActivityType(_activityType);
            // An inactive membership or one with no expiry stops the countdown and reports no
            // renewal, so the caller still publishes its event.
            if (!active || expiresAt == null)
            {
                Stop();
                return false;
            }

            // An unchanged expiry, compared after RemoveSeconds on both sides, means no renewal.
            if (expiresAt.Value.RemoveSeconds() == _expiresAt.RemoveSeconds())
            {
                return false;
            }

            // Also stores the new expiry in _expiresAt. The thresholds are reset for the new
            // expiry before the timer restarts.
            var timeToExpire = GetTimeToExpire(expiresAt);
            StartTimer(timeToExpire);
            return true;
        }

        /// <summary>
        /// Subtracts AdjustedUtcNow from the expiry, so expiresAt must be on the same UTC basis; a
        /// null expiry leaves _expiresAt untouched.
        /// </summary>
        private TimeSpan GetTimeToExpire(DateTime? expiresAt)
        {
            TimeSpan timeToExpire = TimeSpan.Zero;
            if (expiresAt.HasValue)
            {
                _expiresAt = expiresAt.Value;
                timeToExpire = _expiresAt - _dateTimeProvider.AdjustedUtcNow;
            }

            return timeToExpire;
        }

        private void StartTimer(TimeSpan timeToExpire)
        {
            // Resetting against the new span lets Tick fire each threshold again during this
            // countdown.
            _thresholdsSupplier.TimeThresholds.ForEach(t => t.Reset(timeToExpire));
            _timer.Start(timeToExpire);
        }

        public void Dispose()
        {
            if (_timer is null)
            {
                return;
            }

            _timer.CountdownCompleted -= OnCountdownCompleted;
            _timer.Tick -= Tick;
            _timer.Dispose();
        }
    }

    /// <summary>
    /// Builds one TimeThreshold per value in Memberships.MembershipExpirationThresholds at
    /// construction; the timer service resets and exceeds these same instances.
    /// </summary>
    public class MembershipExpirationThresholdsSupplier : ITimeThresholdsSupplier
    {
        public List<TimeThreshold> TimeThresholds { get; }
            = Memberships.MembershipExpirationThresholds.Select(t => new TimeThreshold(t)).ToList();
    }
}

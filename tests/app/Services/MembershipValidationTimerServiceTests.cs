/*
 * Checks the membership countdown using a timer driven by hand, which is registered in the IoC
 * container before the service is built so the service receives it. The seeded account's expiry is
 * set far in the future. The test collects threshold warnings, expiry counts and the
 * within-the-hour time from the app's event service. Ticks with a chosen time left, and
 * completion, are fired by hand.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events.Memberships;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Xunit;

namespace SyvaTro.Tests.App.Services
{
    [Collection("App")]
    public class MembershipValidationTimerServiceTests
    {
        /// <summary>
        /// Written into the seeded account, this expiry is far enough ahead that the first
        /// countdown starts above 1000 days.
        /// </summary>
        private static readonly DateTime Paid = new DateTime(2099, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        [Fact]
        public async Task TheCountdownWarnsOnceAtEachThresholdAndAtTheEndUnlessTheSiteShowsARenewal()
        {
            await using var app = await AppTestHost.StartAsync(changeSeed: seed => seed["account"]["membershipExpiresAt"] = Paid.ToString("O"));
            await app.SignInAsync();
            await app.Resolve<ISiteService>().ConnectAsync();
            var timer = new ManualTimer();
            // Must come before IoCConstruct below, which fills the service's constructor arguments
            // from the container.
            Mvx.IoCProvider.RegisterSingleton<ICountdownTimer>(timer);
            var service = Mvx.IoCProvider.IoCConstruct<MembershipValidationTimerService>();
            var events = app.Resolve<IQuavitoEventService>();
            var warnings = new List<TimeSpan>();
            var expired = 0;
            TimeSpan? withinTheHour = null;
            events.GetEvent<MembershipExpirationTimeThresholdExceededEvent>().Subscribe(e => warnings.Add(e.TimeThreshold.Time));
            events.GetEvent<MembershipExpiredEvent>().Subscribe(() => expired++);
            events.GetEvent<MembershipsExpiresInOneHourEvent>().Subscribe(e => withinTheHour = e.TimeLeft);

            // The site holds the same expiry, so nothing was renewed.
            service.Countdown(Paid, ActivityType.Practice);
            Assert.True(timer.Started > TimeSpan.FromDays(1000));
            // With 9.5 minutes left, both the 15 and the 10 minute thresholds have passed, and
            // this one tick raises both warnings.
            timer.Raise(TimeSpan.FromMinutes(9.5));
            await AppTestHost.WaitUntil(() => warnings.Count == 2);
            // A later tick at 9 minutes adds no third warning, since the list still holds exactly
            // the two after completion.
            timer.Raise(TimeSpan.FromMinutes(9));
            timer.Complete();
            await AppTestHost.WaitUntil(() => expired == 1);
            Assert.Equal(new[] { TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(10) }, warnings);
            Assert.Null(withinTheHour);

            // The site's expiry is later than the one counted down to: the countdown moves to it.
            warnings.Clear();
            service.Countdown(DateTime.UtcNow.AddMinutes(12), ActivityType.Practice);
            // A target 12 minutes away is within the hour, so the within-the-hour event reports
            // about 12 minutes left.
            Assert.InRange(withinTheHour.Value, TimeSpan.FromMinutes(11), TimeSpan.FromMinutes(13));
            timer.Raise(TimeSpan.FromMinutes(9.5));
            // The timer being restarted with more than 1000 days shows the seeded expiry taking
            // over, and this tick raised no warning.
            await AppTestHost.WaitUntil(() => timer.Started > TimeSpan.FromDays(1000));
            Assert.Empty(warnings);

            // Near the renewed expiry, its thresholds warn again.
            timer.Raise(TimeSpan.FromMinutes(9.5));
            await AppTestHost.WaitUntil(() => warnings.Count == 2);
            Assert.Equal(new[] { TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(10) }, warnings);
        }

        /// <summary>
        /// A countdown timer that only records the span it was started with. Ticks and completion
        /// come from Raise and Complete, and Stop and Dispose do nothing.
        /// </summary>
        private sealed class ManualTimer : ICountdownTimer
        {
            public event EventHandler<TimeLeftEventArgs> Tick;

            public event EventHandler CountdownCompleted;

            public TimeSpan Started { get; private set; }

            public void Start(TimeSpan ts) => Started = ts;

            public void Stop()
            {
            }

            public void Dispose()
            {
            }

            public void Raise(TimeSpan timeLeft) => Tick?.Invoke(this, new TimeLeftEventArgs(timeLeft));

            public void Complete() => CountdownCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}

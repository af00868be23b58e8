/*
 * Sets several settings and both access tokens on a serverless host, restarts the app, and reads
 * every value back from a newly resolved settings service to show they were stored. It then sets
 * an empty access token with a non-empty refresh token. Both tokens must come back null and the
 * expiry must return to its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Xunit;

namespace SyvaTro.Tests.App.Services
{
    [Collection("App")]
    public class SettingsServiceTests
    {
        [Fact]
        public async Task SettingsAreKeptAcrossARestartAndAnEmptyAccessTokenSignsOut()
        {
            await using var app = await AppTestHost.StartAsync(server: false);
            var settings = app.Resolve<ISettingsService>();
            var expiry = new DateTimeOffset(2031, 5, 6, 7, 8, 9, TimeSpan.FromHours(2));
            settings.AccessTokenExpiration = expiry;
            settings.TemporaryAccount = false;
            settings.KioskInactivityTimeOutSeconds = 45;
            settings.Profile = new SettingsProfile { Nickname = "Gill", Handicap = 18.4 };
            settings.GameGuestSessionTokens = new Dictionary<string, List<TemporaryToken>> { ["activity-1"] = new List<TemporaryToken> { new TemporaryToken { AccountId = "guest-1" } } };
            await settings.SetAccessTokens("access-1", "refresh-1");

            await app.RestartAsync();
            // Resolved again after the restart, so the values are read from the restarted app.
            settings = app.Resolve<ISettingsService>();
            Assert.Equal(expiry, settings.AccessTokenExpiration);
            Assert.False(settings.TemporaryAccount);
            Assert.Equal(45, settings.KioskInactivityTimeOutSeconds);
            Assert.Equal(("Gill", 18.4), (settings.Profile.Nickname, settings.Profile.Handicap));
            Assert.Equal("guest-1", settings.GameGuestSessionTokens["activity-1"].Single().AccountId);
            Assert.Equal(("access-1", "refresh-1"), await settings.GetAccessTokens());

            // The empty access token wins over the new refresh token, and neither token is kept.
            await settings.SetAccessTokens(string.Empty, "refresh-2");
            Assert.Equal((null, null), await settings.GetAccessTokens());
            Assert.Equal(default, settings.AccessTokenExpiration);
        }
    }
}

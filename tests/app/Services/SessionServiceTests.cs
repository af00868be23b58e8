using System.Linq;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Xunit;

namespace SyvaTro.Tests.App.Services
{
    [Collection("App")]
    public class SessionServiceTests
    {
        [Fact]
        public async Task APlayerStartsASessionOnABayGetsTheShotsRejoinsItAndEndsIt()
        {
            await using var app = await AppTestHost.StartAsync();
            await app.SignInAsync();
            var site = app.Resolve<ISiteService>();
            await site.ConnectAsync();
            await site.InitializeAsync();
            var sessions = app.Resolve<ISessionService>();
            var strokes = app.Resolve<IStrokeService>();

            await sessions.StartFixedBayActivity(site.Bays[1], ActivityTypeId.KindPractice, ActivityTypeId.Practice + "1");
            var session = sessions.CurrentSession.Session.SessionId;
            Assert.Equal(site.Bays[1].Id, sessions.Bay.Id);

            // The shot comes through the simulator API and back over the session's websocket.
            await site.SimulateShot(new SimulateShotRequest { Carry = 100, NotRandom = true, SpeedFactor = 20, SkipLiveMeasurements = true });
            await AppTestHost.WaitUntil(() => strokes.ListOfStrokes.Count == 1);
            Assert.Equal(site.Bays[1].Id, strokes.LastStroke.Bay.Id);
            Assert.InRange(strokes.LastStroke.Stroke.Measurement.Carry.Value, 95, 105);

            await sessions.Disconnect();
            await sessions.SetupSessionAndTryResume(site);
            Assert.Equal(session, sessions.CurrentSession.Session.SessionId);
            Assert.Contains(sessions.CurrentSession.Activities, a => a.EndedAt == null);

            await sessions.EndSession();
            await AppTestHost.WaitUntil(() => strokes.ListOfStrokes.Count == 0);
            Assert.Null(await site.GetSessionAsync());
        }
    }
}

/*
 * Runs the session service against the host's server through a whole bay session, then tests the
 * session message handler on its own with DispatchProxy fakes. The first test starts a practice
 * activity on a fixed bay, simulates a shot, disconnects, resumes the same session and ends it.
 * The other two tests count activity reads, disconnects, confirmations and overlay dismissals to
 * show how repeated session-expiring messages are handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.Api.Range.Abstractions.Models.Session.Events;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.MessageHandlers;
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

            // Bay index 1 is the second bay of the initialized site, and the check below confirms
            // the service now holds that bay.
            await sessions.StartFixedBayActivity(site.Bays[1], ActivityTypeId.KindPractice, ActivityTypeId.Practice + "1");
            var session = sessions.CurrentSession.Session.SessionId;
            Assert.Equal(site.Bays[1].Id, sessions.Bay.Id);

            // The shot comes through the simulator API and back over the session's websocket.
            await site.SimulateShot(new SimulateShotRequest { Carry = 100, NotRandom = true, SpeedFactor = 20, SkipLiveMeasurements = true });
            // The stroke list fills asynchronously over the websocket, so the test polls until the
            // one shot arrives.
            await AppTestHost.WaitUntil(() => strokes.ListOfStrokes.Count == 1);
            Assert.Equal(site.Bays[1].Id, strokes.LastStroke.Bay.Id);
            // A carry of 100 was asked for with NotRandom set, and the measured carry may differ
            // by up to 5 either way.
            Assert.InRange(strokes.LastStroke.Stroke.Measurement.Carry.Value, 95, 105);

            await sessions.Disconnect();
            // After a disconnect, resuming gives back the same session id with an activity still
            // open, because the session was never ended.
            await sessions.SetupSessionAndTryResume(site);
            Assert.Equal(session, sessions.CurrentSession.Session.SessionId);
            Assert.Contains(sessions.CurrentSession.Activities, a => a.EndedAt == null);

            await sessions.EndSession();
            // Ending the session empties the stroke list, and afterwards the site reports no
            // session at all.
            await AppTestHost.WaitUntil(() => strokes.ListOfStrokes.Count == 0);
            Assert.Null(await site.GetSessionAsync());
        }

        /// <summary>
        /// An activity that ends while the expiring prompt is on its way lets the next expiring
        /// message through: with no activity left, it disconnects the session.
        /// </summary>
        [Fact]
        public async Task AnActivityEndingBeforeTheExpiringPromptLetsTheNextExpiringMessageThrough()
        {
            var reads = 0;
            var disconnects = 0;
            // The current activity is an Activity only on the first read and null on every later
            // read, and each Disconnect call is counted.
            var sessions = Fake<ISessionService>.Of(("get_CurrentActivity", () => Interlocked.Increment(ref reads) == 1 ? new Activity() : null),
                ("Disconnect", () => Task.FromResult(Interlocked.Increment(ref disconnects))));
            var container = Fake<ISessionContainer>.Of(("get_Session", () => new Session()), ("SubscribeToData", () => Task.FromResult(true)));
            var handler = new SessionMessageHandler(NullLoggerFactory.Instance, sessions, Fake<IQuavitoEventService>.Of(), Fake<ISettingsService>.Of(),
                Fake<IUserInteraction>.Of(), Fake<IProgressHudService>.Of(), Fake<ISiteService>.Of(), Fake<IErrorHandlingService>.Of(), container,
                Fake<ILoginService>.Of(), Fake<INavigationFlowService>.Of(), false);

            // More expiring messages are sent inside the polling loop, so at least one arrives
            // after the fake has started returning null for the current activity.
            handler.HandleSessionExpiring(new SessionExpiringEventArgs());
            await AppTestHost.WaitUntil(() =>
            {
                handler.HandleSessionExpiring(new SessionExpiringEventArgs());
                return disconnects == 1;
            });
        }

        /// <summary>
        /// A player who is done when the session is about to expire gets the loading overlay
        /// taken down, and the next expiring message asked again, even when ending the session fails.
        /// </summary>
        [Fact]
        public async Task AFailedEndAfterTheExpiringPromptTakesDownTheOverlayAndAsksAgainNextTime()
        {
            var prompts = 0;
            var dismissed = 0;
            // The activity is always present and Disconnect always fails, so every attempt to end
            // the session throws.
            var sessions = Fake<ISessionService>.Of(("get_CurrentActivity", () => new Activity()),
                ("Disconnect", () => Task.FromException(new InvalidOperationException("The range is gone."))));
            var container = Fake<ISessionContainer>.Of(("get_Session", () => new Session()), ("SubscribeToData", () => Task.FromResult(true)));
            var handler = new SessionMessageHandler(NullLoggerFactory.Instance, sessions, Fake<IQuavitoEventService>.Of(), Fake<ISettingsService>.Of(),
                Fake<IUserInteraction>.Of(("ConfirmAsync", () => Task.FromResult(Interlocked.Increment(ref prompts) == 1 ? UserInteractionResultType.Ok : UserInteractionResultType.Cancel))),
                Fake<IProgressHudService>.Of(("Dismiss", () => Interlocked.Increment(ref dismissed))), Fake<ISiteService>.Of(), Fake<IErrorHandlingService>.Of(), container,
                Fake<ILoginService>.Of(), Fake<INavigationFlowService>.Of(), false);

            handler.HandleSessionExpiring(new SessionExpiringEventArgs());
            // A dismiss count of one shows the failed end still took the overlay down.
            await AppTestHost.WaitUntil(() => dismissed == 1);
            handler.HandleSessionExpiring(new SessionExpiringEventArgs());
            await AppTestHost.WaitUntil(() => prompts == 2);
        }

        /// <summary>
        /// An interface whose members answer what the test names, else their default (a done task).
        /// </summary>
        public class Fake<T> : DispatchProxy where T : class
        {
            /// <summary>
            /// Maps member names, including property accessors such as get_Session, to the answer
            /// each call returns. Overloads share a name and so share one answer.
            /// </summary>
            private Dictionary<string, Func<object>> _answers;

            public static T Of(params (string Member, Func<object> Answer)[] answers)
            {
                // Create returns a T that is also a Fake<T>, which the cast uses to set its
                // answers.
                var fake = DispatchProxy.Create<T, Fake<T>>();
                (fake as Fake<T>)._answers = answers.ToDictionary(a => a.Member, a => a.Answer);
                return fake;
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                var type = method.ReturnType;
                // The lookup is by name alone, and the call's arguments are ignored.
                if (_answers.TryGetValue(method.Name, out var answer))
                {
                    return answer();
                }

                // For a Task<TResult> with no answer, returns a completed task holding the default
                // value: a zeroed instance for value types and null otherwise.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                {
                    var result = type.GenericTypeArguments[0].IsValueType ? Activator.CreateInstance(type.GenericTypeArguments[0]) : null;
                    return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type.GenericTypeArguments[0]).Invoke(null, new[] { result });
                }

                // A plain Task gives a completed task, other value types give their default, and
                // void and reference types give null.
                return type == typeof(Task) ? Task.CompletedTask : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }
    }
}

/*
 * Base for handlers of session messages. The constructor subscribes the session container to its
 * data stream right away and rethrows any failure after logging it. Subscribing runs on a
 * background task that disconnects and resubscribes, retrying with growing pauses and refreshing
 * the session once, all under a fifteen-second cap, while the calling thread blocks for the
 * result. The message handler methods are empty defaults for subclasses to override. Dispose
 * disconnects in the background and, for non-guest sessions, publishes a SessionEndedEvent.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Polly;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Session.Events;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events.Session;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.MessageHandlers
{
    public abstract class SessionMessageHandlerBase : ISessionMessageHandler, IDisposable
    {
        #region Fields

        /// <summary>
        /// Seconds allowed for the whole subscribe attempt, retries and pauses included, because
        /// the timeout policy wraps the retry policy.
        /// </summary>
        private const double WS_SUBSCRIBE_TIMEOUT = 15;
        /// <summary>
        /// Set while a subscribe attempt runs so that overlapping calls return at once instead of
        /// starting a second disconnect and resubscribe.
        /// </summary>
        private bool _isSubscribeToDataRunning;

        #endregion Fields

        #region Properties

        protected ILogger Logger { get; }
        protected ISiteService SiteService { get; }
        protected IQuavitoEventService EventAggregator { get; }

        protected bool IsDisposed { get; private set; }
        public bool IsGuestSession { get; protected set; }

        public ISessionContainer SessionContainer { get; private set; }

        #endregion Properties

        #region Constructors

        protected SessionMessageHandlerBase(
                ILogger logger,
                ISessionContainer sessionContainer,
                ISiteService siteService,
                IQuavitoEventService eventAggregator,
                CancellationToken cancellationToken = default)
        {
            Logger = logger;
            SessionContainer = sessionContainer;
            SiteService = siteService;
            EventAggregator = eventAggregator;
            try
            {
                // With catchExceptions false, a failed or timed-out subscription surfaces here as
                // an exception and aborts construction.
                SubscribeToData(sessionContainer, false, cancellationToken);
            }
            catch (Exception e)
            {
                ApiExceptionLoggingHandler.HandleApiExceptions(nameof(SessionMessageHandlerBase), Logger, e);

                throw;
            }
        }

        #endregion Constructors

        #region Methods

        protected bool SubscribeToData(ISessionContainer sessionContainer, bool catchExceptions = false, CancellationToken cancellationToken = default)
        {
            // A caller that arrives during a running attempt gets true without waiting, even
            // though that attempt may still fail.
            if (_isSubscribeToDataRunning)
            {
                Logger.LogTrace($"SubscribeToData - already running, will ignore (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                return true;
            }

            _isSubscribeToDataRunning = true;

            var tcs = new TaskCompletionSource<bool>();

            Task.Run(async () =>
            {
                // Polly calls this after each failed attempt. Pauses grow by one second per
                // attempt, so the waits add up to 1, 3, 6 and 10 seconds, and the fifteen-second
                // cap ends the loop within a few attempts.
                TimeSpan SleepDurationProvider(int retryAttempt)
                {
                    Logger.LogTrace($"SubscribeToData - retry attempt: {retryAttempt} (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");

                    // The session is refreshed once, before the first retry, by blocking on
                    // RefreshSession; its result is only logged and does not stop the retries.
                    if (retryAttempt == 1 && !cancellationToken.IsCancellationRequested)
                    {
                        var isValid = RefreshSession().Result;
                        Logger.LogTrace($"SubscribeToData - session was refreshed: {isValid} at retry attempt: {retryAttempt} (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                    }

                    return TimeSpan.FromSeconds(retryAttempt);
                }

                // The token comes from the timeout policy, so these checks end an attempt once the
                // time limit passes or the caller cancels.
                async Task<bool> SubscribeAgain(CancellationToken ct)
                {
                    ct.ThrowIfCancellationRequested();

                    Logger.LogTrace($"SubscribeToData - will try to disconnect (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                    // Disconnecting first means each attempt starts from a closed connection; the
                    // disconnect result is only logged.
                    var disconnectResult = await sessionContainer.DisconnectAsync();
                    Logger.LogTrace($"SubscribeToData - disconnect success: {disconnectResult} (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");

                    ct.ThrowIfCancellationRequested();

                    Logger.LogTrace($"SubscribeToData - will try to subscribe to data on WS URL: {(sessionContainer.Session?.Links?.ContainsKey("all_notifications") == true ? sessionContainer.Session.Links["all_notifications"].Href : "N/A")} (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                    var subscribeToDataResult = await sessionContainer.SubscribeToData();

                    Logger.LogTrace($"SubscribeToData - SubscribeToData, success: {subscribeToDataResult} (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");

                    return subscribeToDataResult;
                }

                try
                {
                    var timeoutPolicy = Policy.TimeoutAsync(TimeSpan.FromSeconds(WS_SUBSCRIBE_TIMEOUT));
                    // A false result counts as a failure and is retried without limit; exceptions
                    // are not handled by this policy and end the loop at once.
                    var waitAndRetryPolicy = Policy.HandleResult<bool>(r => !r).WaitAndRetryForeverAsync(SleepDurationProvider);
                    var timeoutAndRetryPolicy = timeoutPolicy.WrapAsync(waitAndRetryPolicy);
                    var subscribed = await timeoutAndRetryPolicy
                        .ExecuteAsync(SubscribeAgain, cancellationToken);

                    // Cleared on both success and failure so that a later call can subscribe
                    // again.
                    _isSubscribeToDataRunning = false;
                    tcs.TrySetResult(subscribed);
                }
                catch (Exception e)
                {
                    Logger.LogError(e, $"SubscribeToData - failed (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                    _isSubscribeToDataRunning = false;
                    if (catchExceptions)
                    {
                        // With catchExceptions the caller just sees false; otherwise the exception
                        // is stored and rethrown, wrapped in an AggregateException, by the Result
                        // read below.
                        tcs.TrySetResult(false);
                    }
                    else
                    {
                        tcs.TrySetException(e);
                    }
                }
            });

            // Blocks the calling thread until the background task sets a result or an exception on
            // the completion source.
            return tcs.Task.Result;
        }

        /// <summary>
        /// Asks the site service for a fresh session with the container's login and gives up after
        /// ten seconds. Returns true only when a session comes back, and false on a null container,
        /// a null session or any exception.
        /// </summary>
        private async Task<bool> RefreshSession()
        {
            if (SessionContainer == null)
            {
                return false;
            }

            try
            {
                var session = await SiteService.GetSessionAsync(SessionContainer.Login, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
                if (session != null)
                {
                    Logger.LogInformation($"RefreshSession - the session was refreshed (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");

                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, $"RefreshSession - Could not get the session (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
            }

            return false;
        }

        #endregion Methods

        #region ISessionMessageHandler Members

        /// <summary>
        /// Empty default; subclasses override only the messages they need.
        /// </summary>
        public virtual void HandleMeasurement(StrokeMessage evt)
        {
        }

        public virtual void HandleLiveTrajectory(LiveTrajectoryMessage ltMsg)
        {
        }

        public virtual void HandleDynamicBayLaunchMeasurement(DynamicBayLaunchMeasurementMessage msg)
        {
        }

        public void HandleDynamicBayFinalMeasurement(StrokeMessage msg)
        {
        }

        public virtual void HandleSessionExpiring(SessionExpiringEventArgs args)
        {
        }

        public virtual void HandleSessionEnded(SessionEndedEventArgs args)
        {
        }

        public virtual void HandleWebsocketConnected(SessionWebsocketConnectedEventArgs args)
        {
        }

        public virtual void HandleWebsocketClosed()
        {
        }

        public virtual void HandleWebsocketError(Exception exception)
        {
        }

        #endregion ISessionMessageHandler Members

        #region IDisposable implemenation

        /// <summary>
        /// Runs once; later calls return early. The disconnect is not awaited. On the finalizer
        /// path (disposing false), only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            if (disposing
                && SessionContainer != null)
            {
                Task.Run(() => SessionContainer.DisconnectAsync());

                // Guest sessions skip the event, so listeners hear only of non-guest sessions
                // ending.
                if (!IsGuestSession)
                {
                    EventAggregator?.GetEvent<SessionEndedEvent>().Publish();
                }
            }
        }

        ~SessionMessageHandlerBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Unregister from finalization, because Dispose was called
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable implemenation
    }
}

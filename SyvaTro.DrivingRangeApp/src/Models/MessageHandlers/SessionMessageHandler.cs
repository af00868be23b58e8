/*
 * Turns messages from a live driving-range session into app-wide events, dialogs, disconnects and
 * keep-alives. Launch measurements, live trajectories and strokes are republished on the event
 * aggregator. Strokes are republished only when their session id matches the container's current
 * session. Session-ended, session-expiring and websocket-closed notifications start flows that
 * branch on whether the session is a guest session and whether the app is running in the
 * background. Two boolean flags stop a second expiring prompt or reconnect prompt from starting
 * while one is in progress; each flag is cleared when its flow finishes, in most branches from the
 * background task that did the work.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

using System.Linq;

using System.Threading;
using System.Threading.Tasks;

using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models.Session.Events;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events.Session;
using SyvaTro.DrivingRangeApp.Models.Events.Site;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.MessageHandlers
{
    /// <summary>
    /// Guest sessions never see a prompt from this handler: their expiring sessions are extended
    /// automatically, and their session-ended and reconnect flows return before any dialog or
    /// disconnect.
    /// </summary>
    public class SessionMessageHandler : SessionMessageHandlerBase
    {
        private readonly ISessionService _sessionService;
        private readonly ISettingsService _settingsService;
        private readonly IUserInteraction _userInteraction;
        private readonly IProgressHudService _progressHudService;
        private readonly ISiteService _siteService;
        private readonly ILoginService _loginService;
        private readonly INavigationFlowService _navigationFlowService;
        private readonly IErrorHandlingService _errorHandlingService;

        /// <summary>
        /// Set to true when an expiring notification starts being handled. While it is true, later
        /// expiring notifications are logged and dropped. The branch that finishes the work sets it
        /// back to false: after the keep-alive, after the end-session disconnect, or when no prompt
        /// is needed.
        /// </summary>
        private bool _isHandleSessionExpiringRunning;
        /// <summary>
        /// Re-entry guard for the reconnect flow. It is cleared after the background disconnect,
        /// after a disconnect the user chose, or after a retry attempt, so the next lost connection
        /// can prompt again.
        /// </summary>
        private bool _isAskUserToReconnectRunning;

        /// <summary>
        /// The logger is created with this class as its category. The guest flag is fixed for the
        /// handler's lifetime and decides which branch every flow below takes.
        /// </summary>
        public SessionMessageHandler(ILoggerFactory loggerFactory,
                                     ISessionService sessionService,
                                     IQuavitoEventService eventAggregator,
                                     ISettingsService settingsService,
                                     IUserInteraction userInteraction,
                                     IProgressHudService progressHudService,
                                     ISiteService siteService,
                                     IErrorHandlingService errorHandlingService,
                                     Api.Range.Abstractions.Interfaces.ISessionContainer sessionContainer,
                                     ILoginService loginService,
                                     INavigationFlowService navigationFlowService,
                                     bool isGuestSession,
                                     CancellationToken cancellationToken = default(CancellationToken))
            : base(loggerFactory.CreateLogger<SessionMessageHandler>(), sessionContainer, siteService, eventAggregator, cancellationToken)
        {
            _sessionService = sessionService;
            _settingsService = settingsService;
            _userInteraction = userInteraction;
            _progressHudService = progressHudService;
            _siteService = siteService;
            _errorHandlingService = errorHandlingService;
            _loginService = loginService;
            _navigationFlowService = navigationFlowService;

            IsGuestSession = isGuestSession;
        }

        public override void HandleDynamicBayLaunchMeasurement(DynamicBayLaunchMeasurementMessage msg)
        {
            // Messages that arrive after disposal are dropped, so subscribers get no events from a
            // handler that has been torn down.
            if (IsDisposed) return;

            EventAggregator.GetEvent<DynamicBayLaunchMeasurementEvent>().Publish(msg.LaunchMeasurement);
        }

        public override void HandleLiveTrajectory(LiveTrajectoryMessage ltMsg)
        {
            if (IsDisposed) return;

            EventAggregator.GetEvent<LiveTrajectoryEvent>().Publish(ltMsg.LiveTrajectory);
        }

        public override void HandleMeasurement(StrokeMessage evt)
        {
            if (IsDisposed) return;

            // A stroke tagged with any session id other than the container's current one is logged
            // at trace level and dropped. For example, with the container on session A, a stroke
            // for session B never reaches StrokeIncomingEvent.
            if (SessionContainer.Session.SessionId != evt.Stroke.SessionId)
            {
                // The logged kind is the site measurement's kind, falling back to the plain
                // measurement's kind when there is no site measurement.
                Logger.LogTrace($"Ignore {evt.Stroke.SiteMeasurement?.Kind ?? evt.Stroke.Measurement?.Kind} (player id: {SessionContainer.PlayerId}, session id: {SessionContainer?.Session.SessionId}, stroke session id: {evt.Stroke.SessionId}, guest: {IsGuestSession}) because the stroke session id does not match the session id in the session container");
                return;
            }

            Logger.LogTrace($"Handle {evt.Stroke.SiteMeasurement?.Kind ?? evt.Stroke.Measurement?.Kind} (player id: {SessionContainer.PlayerId}, session id: {SessionContainer?.Session.SessionId}, stroke session id: {evt.Stroke.SessionId}, guest: {IsGuestSession}) " + "stroke message id: " + evt.Id + ", stroke bay id: " + evt.Stroke.BayId);
            // The whole message is published, not just the stroke, so subscribers also get the
            // message Id.
            EventAggregator.GetEvent<StrokeIncomingEvent>().Publish(evt);
        }

        public override void HandleSessionEnded(SessionEndedEventArgs args)
        {
            if (IsDisposed) return;

            Logger.LogInformation($"The session is about to end, reason: {args.Reason}. Lets try to do it nicely. (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId}), IsGuestSession: {IsGuestSession}, IsAppRunningInTheBackground: {_sessionService.IsAppRunningInTheBackground}");

            // Guest sessions stop after the log line: no dialogs are cleared, nothing is
            // disconnected and no SessionEndedEvent is published.
            if (IsGuestSession)
            {
                return;
            }

            // Pending dialogs are removed first, so the end-of-session alerts below are not
            // stacked on stale prompts.
            _userInteraction.ClearAll();

            _navigationFlowService.LastSelectedBay = null;

            // These are read before disconnecting, so the alert decisions further down use the
            // state the session had when the end message arrived, not the state after Disconnect
            // has run.
            bool hadCurrentSession = _sessionService.CurrentSession != null;
            bool hadCurrentActivity = _sessionService.CurrentActivity != null;

            // In the background, the disconnect runs on its own task with a 3-second delay and a
            // 10-second cancellation, and the method returns at once. On this path no
            // SessionEndedEvent is published from here and no alert is shown.
            if (_sessionService.IsAppRunningInTheBackground)
            {
                // can't wait for this in Backgroud, may never return and just kill the app
                Task.Run(async () =>
                {
                    try
                    {
                        await _siteService.DisconnectAsync(endSession: false, delayDisconnecting: TimeSpan.FromSeconds(3), cancellationToken: new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token, publishEvents: true);
                    }
                    catch (Exception exception)
                    {
                        Logger.LogCritical(exception, "Exception while disconnecting from the site server, while the app was running in the background");
                    }
                });

                return;
            }

            // In the foreground the calling thread is blocked until the disconnect finishes. Only
            // then is SessionEndedEvent published, followed by a blocking two-second pause, so
            // subscribers react before any alert appears.
            _sessionService.Disconnect().Wait();

            EventAggregator.GetEvent<SessionEndedEvent>().Publish();

            Task.Run(() => Task.Delay(TimeSpan.FromSeconds(2))).Wait();

            // Reasons are matched as exact strings. A reason other than the three handled here
            // ends the method with no alert and no kiosk logout.
            if (args.Reason == "BayClaimedByOtherPlayer")
            {
                // The formatted bay name fills the "bayName" placeholder of the translated
                // message. This branch returns early, so the timeout and explicit handling below
                // never run for a claimed bay.
                var bayName = StringFormatHelper.FixBayName(_sessionService.Bay.Name);
                _userInteraction.Alert(Strings.SessionService_OnSessionEndedBayClaimedByOtherPlayer.TranslateFormat("bayName", bayName), null, Strings.SessionService_ClaimedBayTitle, "OK");

                return;
            }

            if (args.Reason == "Timeout")
            {
                if (hadCurrentActivity) // Don't show the timeout alert unless the current user is responsible for this session
                {
                    _userInteraction.Alert(Strings.SessionMessageHandler_SessionEndedTimeout, null, Strings.SessionService_EndSessionTitle, Strings.OK);
                }

                // In kiosk mode a timeout also starts a logout with a temporary token on a
                // separate task. This happens whether or not the timeout alert was shown.
                if (_settingsService.KioskMode)
                {
                    Task.Run(() => _loginService.LogoutAndSetupTemporaryToken(default));
                }
            }
            else if (args.Reason == "Explicit")
            {
                // An explicit end is announced only if a session existed and the account is not
                // temporary. Pressing OK runs a second, blocking DisconnectAsync that does not end
                // the session and does publish events.
                if (hadCurrentSession && !_settingsService.TemporaryAccount)
                {
                    _userInteraction.Alert(Strings.SessionMessageHandler_Disconnected, () => _siteService.DisconnectAsync(endSession: false, publishEvents: true).Wait(), Strings.SessionService_AnotherDevice, Strings.OK);
                }
            }
        }

        /// <summary>
        /// The flow is chosen in this order. Guest sessions are kept alive silently. Background
        /// apps, or apps without a current activity, are disconnected without a prompt. Otherwise
        /// the user chooses between ending the session and extending it.
        /// </summary>
        public override void HandleSessionExpiring(SessionExpiringEventArgs args)
        {
            Logger.LogTrace($"The session is about to expire... (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");

            if (_isHandleSessionExpiringRunning)
            {
                Logger.LogTrace($"HandleSessionExpiring - already running, will ignore (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                return;
            }

            _isHandleSessionExpiringRunning = true;

            if (IsGuestSession)
            {
                // Don't ask guest users if they need more time - just extend the session automatically
                Task.Run(async () =>
                {
                    try
                    {
                        // A failed keep-alive is only logged. The flag is cleared whether the
                        // keep-alive succeeded or failed.
                        await SessionContainer.KeepAliveAsync();
                        Logger.LogTrace($"The session was automatically kept alive... (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                    }
                    catch (Exception exception)
                    {
                        Logger.LogWarning($"Could not extend the session (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId}): {exception.Message}");
                    }

                    _isHandleSessionExpiringRunning = false;
                });

                return;
            }

            // When there is no prompt to show, the session is not extended. The disconnect is
            // started without awaiting it and the flag is cleared right away, so the next expiring
            // message is handled again.
            if (_sessionService.IsAppRunningInTheBackground || (_sessionService.CurrentActivity == null))
            {
                Logger.LogTrace($"The session was NOT kept alive, because the app is running in the background or there was not CurrentActivity (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                _ = _sessionService.Disconnect(false);
                _isHandleSessionExpiringRunning = false;
                return;
            }

            Task.Run(async () =>
            {
                // Checked again inside the task because the activity can go away between
                // scheduling and running. The flag is cleared then, so the next expiring message
                // is handled.
                if (_sessionService.CurrentActivity == null)
                {
                    _isHandleSessionExpiringRunning = false;
                    return;
                }

                // The Ok result leads to ending the session and the Cancel result leads to
                // extending it. The dialog is awaited on the background task, so the caller is not
                // blocked.
                var dialogResult = await _userInteraction.ConfirmAsync(Strings.SiteService_OnSessionExpiringMessage, Strings.SiteService_SessionExpiringTitle, Strings.SiteService_OnSessionExpiringImDone, Strings.SiteService_OnSessionExpiringKeepHitting);
                if (dialogResult == UserInteractionResultType.Ok)
                {
                    if (SessionContainer != null)
                    {
                        // The remembered bay is cleared before the session ends.
                        _navigationFlowService.LastSelectedBay = null;

                        // let the session end properly from an End Session button, so on some screens the QUAVITOAlert will not show. But this render session will end anyways
                        _ = Task.Run(async () =>
                                     {
                                         // The half-second wait lets an End Session flow already
                                         // in progress on screen finish first. The flag is cleared
                                         // only after the disconnect completes or fails, so no new
                                         // expiring prompt starts during it.
                                         await Task.Delay(500);
                                         // The progress HUD covers the disconnect. It is dismissed
                                         // with no delay once Disconnect(true) has completed or
                                         // thrown.
                                         _progressHudService.Show(Strings.LoadingView_LoadingText);
                                         try
                                         {
                                             await _sessionService.Disconnect(true);
                                         }
                                         catch (Exception exception)
                                         {
                                             Logger.LogWarning($"Could not end the session (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId}): {exception.Message}");
                                         }

                                         _isHandleSessionExpiringRunning = false;
                                         _progressHudService.Dismiss(TimeSpan.Zero);
                                     });
                    }
                }
                else if (dialogResult == UserInteractionResultType.Cancel)
                {
                    if (SessionContainer != null)
                    {
                        try
                        {
                            // The keep-alive is attempted when the user chooses to keep hitting.
                            // If it fails, the user is alerted. The flag is cleared in both cases.
                            await SessionContainer.KeepAliveAsync();
                            Logger.LogTrace($"The session was kept alive by user choice... (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                        }
                        catch (Exception exception)
                        {
                            Logger.LogWarning($"Could not extend the session (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId}): {exception.Message}");
                            _userInteraction.Alert(Strings.SiteService_OnSessionExpiringFailedMessage, null, null, "OK");
                        }

                        _isHandleSessionExpiringRunning = false;
                    }
                }
            });
        }
        /// <summary>
        /// On a closed socket with a live container, the handler resubscribes with exceptions not
        /// caught inside SubscribeToData. Both a false result and a thrown exception lead to the
        /// reconnect prompt, and the exception path also sends telemetry first.
        /// </summary>
        public override void HandleWebsocketClosed()
        {
            Logger.LogCritical("WS Closed");

            if (SessionContainer == null)
            {
                Logger.LogTrace($"WS Closed - no active session - don't try to reconnect (player id: {SessionContainer?.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                return;
            }

            Logger.LogTrace($"WS Closed - there is an active session, lets try to reconnect (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");

            try
            {
                if (SubscribeToData(SessionContainer, false, default))
                {
                    Logger.LogInformation($"WS Closed - reconnect (SubscribeToData) succeeded (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                }
                else
                {
                    Logger.LogError($"WS Closed - reconnect (SubscribeToData) FAILED without an exception, lets warn the user (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                    AskUserToReconnect();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"WS Closed - reconnect (SubscribeToData) failed (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");

                // Every value in the telemetry dictionary is guarded with null-conditional access
                // or an "N/A" fallback, so building the report does not fail on a partly torn-down
                // session. The websocket URL is taken from the session's "all_notifications" link.
                _errorHandlingService.TrackHandledException(new Exception("WS Closed - reconnect (SubscribeToData) failed", ex),
                                                            new Dictionary<string, string>()
                                                            {
                                                                { "Site", _siteService.SiteInfo?.DisplayName },
                                                                { "Site Server Url", _settingsService.SiteBaseUrl.ToString() },
                                                                { "Player Id", SessionContainer?.PlayerId },
                                                                { "Activity Ids", SessionContainer?.Activities != null ? string.Join(", ", SessionContainer.Activities.Select(a => a.Id)) : "N/A" },
                                                                { "Bay Id", _sessionService.Bay?.Id },
                                                                { "Bay Name", _sessionService.Bay?.Name },
                                                                { "Websocket URL", SessionContainer?.Session?.Links != null && SessionContainer.Session.Links.ContainsKey("all_notifications") ? SessionContainer.Session.Links["all_notifications"].Href  : "N/A" },
                                                                { "Session StartedAt", SessionContainer?.Session != null ? SessionContainer.Session.StartedAt.ToString() : "N/A" },
                                                                { "Session HasEnded", SessionContainer?.Session != null ? $"{SessionContainer.Session.HasEnded}" : "N/A" }
                                                            });

                AskUserToReconnect();
            }
        }

        /// <summary>
        /// A successful connection needs no handling here.
        /// </summary>
        public override void HandleWebsocketConnected(SessionWebsocketConnectedEventArgs args)
        {
        }

        /// <summary>
        /// Errors are only logged. The reconnect is left to HandleWebsocketClosed, which follows
        /// the close.
        /// </summary>
        public override void HandleWebsocketError(Exception exception)
        {
            Logger.LogError(exception, $"WS Error - lets wait for the WS Close to handle the reconnect (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
        }

        /// <summary>
        /// Checks run in order: disposed, guest, already running. Only the first call that passes
        /// all three sets the flag and goes on to either a background disconnect or the reconnect
        /// dialog.
        /// </summary>
        private void AskUserToReconnect()
        {
            if (IsDisposed) return;

            if (IsGuestSession)
            {
                return;
            }

            if (_isAskUserToReconnectRunning)
            {
                Logger.LogTrace($"AskUserToReconnect - already running, will ignore (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                return;
            }

            _isAskUserToReconnectRunning = true;

            // In the background no dialog can be answered. The handler disconnects with a 3-second
            // delay and a 10-second cancellation, then clears the flag.
            if (_sessionService.IsAppRunningInTheBackground) // the AppCenter exception logging will be enough for now
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await _siteService.DisconnectAsync(endSession: false, delayDisconnecting: TimeSpan.FromSeconds(3), cancellationToken: new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token, publishEvents: true);
                    }
                    catch (Exception exception)
                    {
                        Logger.LogError(exception, "AskUserToReconnect - Could not disconnect the user while app is running in the background");
                    }

                    _isAskUserToReconnectRunning = false;
                });
                return;
            }

            // Other dialogs are cleared so the connection-error prompt stands alone.
            _userInteraction.ClearAll();

            // The confirm button (Strings.OK) means give up and disconnect. The second button,
            // labelled try again, reports as Cancel and starts a retry.
            _userInteraction.Confirm(Strings.CommunicationErrorTMRange, (dialogResult) =>
            {
                if (dialogResult == UserInteractionResultType.Ok)
                {
                    Logger.LogTrace($"AskUserToReconnect - the user wants to disconnect (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
                    Task.Run(async () =>
                    {
                        // The failed-attempt event is published before the disconnect starts, so
                        // subscribers hear about the failure first. The disconnect itself is
                        // limited to 10 seconds.
                        EventAggregator.GetEvent<SiteConnectionAttemptFailedEvent>().Publish();
                        try
                        {
                            await _siteService.DisconnectAsync(endSession: false, cancellationToken: new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token, publishEvents: true);
                        }
                        catch (Exception exception)
                        {
                            Logger.LogError(exception, "AskUserToReconnect - Could not disconnect the user by user choice");
                        }

                        _isAskUserToReconnectRunning = false;
                    });
                }
                else if (dialogResult == UserInteractionResultType.Cancel)
                {
                    Logger.LogTrace($"AskUserToReconnect - the user wants to try again (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");

                    // The HUD appears at once on the dialog callback, then the retry runs after a
                    // half-second delay on a background task.
                    _progressHudService.Show(Strings.LoadingView_LoadingText);

                    Task.Run(async () =>
                    {
                        await Task.Delay(500);

                        _progressHudService.Show(Strings.LoadingView_LoadingText);

                        // With catchExceptions set to true, a failed resubscribe comes back as
                        // false instead of throwing out of the task.
                        var result = SubscribeToData(SessionContainer, catchExceptions: true, default);

                        // The flag is cleared before the recursive call below, so that call passes
                        // the re-entry guard and shows the dialog again. Each failed retry
                        // therefore leads to a new prompt, until a resubscribe succeeds or the
                        // user chooses to disconnect.
                        _isAskUserToReconnectRunning = false;
                        _progressHudService.Dismiss(TimeSpan.Zero);

                        if (!result)
                        {
                            AskUserToReconnect();
                        }
                    });
                }
                else
                {
                    // Any other result closes the dialog with no disconnect and no retry.
                    Logger.LogTrace($"AskUserToReconnect - just dismiss the dialog.");
                }
            }, null, Strings.OK, Strings.SessionService_LostConnectionTryAgainButtonText);
        }
    }
}

/*
 * Keeps a driving-range device holding a short-lived pin code that players use to join its
 * session, and listens over a SignalR hub for sign-in and join messages tied to that pin. Restart
 * is the only public way in: it calls Stop, which clears the pin, hub and cloud client, and then
 * Start, which builds a machine-to-machine login, the cloud API client and the hub connection,
 * then obtains the first pin and launches a self-rescheduling refresh loop. Session-ended events,
 * cloud API changes and heartbeat transitions all trigger Restart on a background task. The fields
 * are shared state between these fire-and-forget tasks, and _startLock guards only the check and
 * assignment of _connectingTask.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using Polly;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Factories;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.PinCodes;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Events.Debug;
using SyvaTro.DrivingRangeApp.Models.Events.Pin;
using SyvaTro.DrivingRangeApp.Models.Events.Session;
using SyvaTro.DrivingRangeApp.Models.Pin;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.Golf.Events;
using SyvaTro.Golf.Events.Models;
using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.DrivingRangeApp.Services
{
    /// <summary>
    /// Holds at most one connecting task at a time; Start refuses to begin a new one while the
    /// previous one is still running or has completed, until Stop clears it.
    /// </summary>
    public sealed class PinServerService : BaseService, IPinServerService
    {
        private readonly ILogger<PinServerService>                _logger;
        private readonly IQuavitoEventService                         _eventService;
        private readonly ILoginService                            _loginService;
        private readonly ISettingsService                         _settingsService;
        private readonly IPlatformHelperService                   _platformHelperService;
        private readonly CloudApiFactory.Create                   _cloudApiFactory;
        private readonly MachineToMachineLoginFactory.Create      _machineToMachineLoginFactory;
        private readonly RefreshTokenLoginFactory.Create          _refreshTokenLoginFactory;
        private readonly IsUserSignedInUseCase                    _userSignedInUseCase;
        /// <summary>
        /// Created once in the constructor so that the same delegate instance is attached in
        /// GetHubClient and detached in StopHubClient.
        /// </summary>
        private readonly Func<Exception, Task>                    _connectionClosedHandler;
        private          ILogin                                   _machineToMachineLogin;
        private          ICloudClient                             _cloudApi;
        private          HubConnection?                           _hubClient;
        private          string?                                  _hostId;
        private          string?                                  _sessionId;
        private          string?                                  _token;
        private          PinCodeModel?                            _pinCode;
        /// <summary>
        /// Shared by Restart and SetupInitialPinCode: the next Restart cancels whatever source is
        /// stored here, which ends the running pin refresh loop.
        /// </summary>
        private          CancellationTokenSource?                 _restartCancellationTokenSource;
        /// <summary>
        /// Stays null until the first heartbeat arrives; the pin events publish it with a default
        /// of true when it is still null.
        /// </summary>
        private          bool?                                    _lastHeartBeatConnected;
        private          Task?                                    _connectingTask;
        private readonly object                                   _startLock = new object();

        public PinServerService(
            ILogger<PinServerService>           logger,
            IQuavitoEventService                    eventService,
            ILoginService                       loginService,
            ISettingsService                    settingsService,
            IPlatformHelperService              platformHelperService,
            IHeartBeatService                   heartBeatService,
            CloudApiFactory.Create              cloudApiFactory,
            MachineToMachineLoginFactory.Create machineToMachineLoginFactory,
            RefreshTokenLoginFactory.Create     refreshTokenLoginFactory,
            IsUserSignedInUseCase               userSignedInUseCase)
        {
            _logger                       = logger;
            _eventService                 = eventService;
            _loginService                 = loginService;
            _settingsService              = settingsService;
            _platformHelperService        = platformHelperService;
            _cloudApiFactory              = cloudApiFactory;
            _machineToMachineLoginFactory = machineToMachineLoginFactory;
            _refreshTokenLoginFactory     = refreshTokenLoginFactory;
            _userSignedInUseCase          = userSignedInUseCase;
            // Nothing connects here; the heartbeat and the two subscribed events only ever start
            // the server through Restart.
            _connectionClosedHandler      = OnConnectionClosed();
            heartBeatService.HeartBeat   += OnHeartBeat;
            SetupEvents();
        }

        private void SetupEvents()
        {
            _eventService.GetEvent<DebugApiChangedEvent>()
                .Subscribe(OnApiChanged, ThreadOption.BackgroundThread, true);

            _eventService.GetEvent<SessionEndedEvent>()
                .Subscribe(OnSessionEnded, ThreadOption.BackgroundThread, true);
        }

        private void OnSessionEnded()
        {
            _logger.LogInformation("Session ended, restarting Pin Server...");
            Task.Run(() => Restart());
        }

        private void OnApiChanged(DebugApiChangedEventArgs args)
        {
            // Only a cloud API change matters, because the pin and hub both come from the cloud
            // client built in StartInternal.
            if (!args.CloudApiChanged)
                return;

            _logger.LogInformation("CloudApi Changed, restarting Pin Server...");
            Task.Run(() => Restart());
        }

        private async Task Start(CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Pin Start {ConnectingTask}:{Status}",
                    _connectingTask?.GetHashCode(),
                    _connectingTask?.Status);

                // A signed-in user needs no pin, so the whole start is skipped and _connectingTask
                // is left as it was.
                if (_userSignedInUseCase.Run())
                {
                    _logger.LogWarning("User already signed in. Skipping start...");

                    return;
                }
                Task connectingTask;
                lock (_startLock)
                {
                    // A task that is running or has completed blocks a second start; only a
                    // faulted or canceled task is replaced, which lets a retry through after a
                    // failure.
                    if (_connectingTask is not null)
                        if (_connectingTask.Status != TaskStatus.Faulted &&
                            _connectingTask.Status != TaskStatus.Canceled)
                        {
                            _logger.LogInformation("Pin Start Already Called");

                            return;
                        }

                    // StartInternal runs synchronously up to its first await while still inside
                    // the lock, so the login and cloud client are created under the lock; the
                    // await itself happens outside it.
                    _connectingTask = StartInternal(cancellationToken);
                    connectingTask  = _connectingTask;
                }
                await connectingTask.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed here, but the faulted _connectingTask stays
                // stored, which is what OnHeartBeat checks to decide on a restart.
                _logger.LogError(e, "Failed starting Pin Server");
            }
        }

        private async Task StartInternal(CancellationToken cancellationToken = default)
        {
            // The steps depend on each other in this order: the cloud client is built with the
            // login, the SignalR endpoint comes from the cloud client, and the pin sign-in is
            // invoked on the started hub.
            SetupMachineLogin();
            await InitializeCloudApi(cancellationToken).ConfigureAwait(false);
            await SetupSignalR(cancellationToken).ConfigureAwait(false);
            await SetupInitialPinCode(cancellationToken).ConfigureAwait(false);
        }

        public async Task Stop(CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Stopping PinServer");
                // Listeners are told the pin is gone before any network work, so the display
                // clears even if stopping or releasing fails.
                _eventService.GetEvent<PinChangedEvent>()
                    .Publish(new PinChangedEventArgs
                        { IsConnected = _lastHeartBeatConnected ?? true, Pin = null });
                await StopHubClient(cancellationToken).ConfigureAwait(false);

                // The pin is released only when both a client and a pin exist, so stopping a
                // server that never got a pin makes no release call.
                if (_cloudApi is not null && _pinCode is not null)
                    await ReleasePin(_pinCode, _cloudApi.PinApi, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                // Clearing these in finally means the next Start always builds a fresh login and
                // cloud client and is never blocked by the old connecting task.
                _machineToMachineLogin = null;
                _cloudApi              = null;
                _pinCode               = null;
                _connectingTask        = null;
            }
        }

        private async Task StopHubClient(CancellationToken cancellationToken = default)
        {
            if (_hubClient is not null)
            {
                _logger.LogInformation("Stopping hub client");
                // Detaching first stops the deliberate shutdown from firing OnConnectionClosed,
                // which would otherwise start the connection again.
                _hubClient.Closed -= _connectionClosedHandler;

                try
                {
                    // Stopping is bounded to five seconds, and any error or timeout is ignored so
                    // the connection is still disposed.
                    await Polly.Policy.TimeoutAsync(5)
                        .ExecuteAsync(ct => _hubClient.StopAsync(ct), cancellationToken)
                        .ConfigureAwait(false);
                }
                catch
                {
                }

                await _hubClient.DisposeAsync().ConfigureAwait(false);
            }
        }

        private async Task SetupInitialPinCode(CancellationToken cancellationToken)
        {
            if (_cloudApi is null)
            {
                _logger.LogWarning("CloudAPI is null, cannot setup Initial Pin Code");

                return;
            }

            _pinCode = (await GetPin(_cloudApi.PinApi, cancellationToken).ConfigureAwait(false));
            // GetPin returns null after its retries fail; a background Restart is scheduled rather
            // than awaited, so this start finishes while the next attempt runs separately.
            if (_pinCode is null)
            {
                Task.Run(() => Restart(), cancellationToken);

                return;
            }

            _logger.LogInformation("Got Pin Code: {PinCode}", _pinCode.PinCode);
            _eventService.GetEvent<PinChangedEvent>()
                .Publish(new PinChangedEventArgs
                    { IsConnected = _lastHeartBeatConnected ?? true, Pin = _pinCode });

            cancellationToken.ThrowIfCancellationRequested();
            // Tells the hub which pin this device holds; the hub's PinCodeSignIn reply is handled
            // in SetupSignalREvents.
            await _hubClient.InvokeAsync("PinCodeSignIn", _pinCode.PinCode, cancellationToken).ConfigureAwait(false);
            // The refresh loop gets its own linked source so that either the caller's token or a
            // later Restart can cancel it.
            _restartCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            Task.Run(() => RefreshTokenWhenExpired(_restartCancellationTokenSource.Token), cancellationToken);
        }

        private async Task SetupSignalR(CancellationToken cancellationToken)
        {
            if (_cloudApi is null)
            {
                _logger.LogWarning("CloudAPI is null, cannot setup SignalR");

                return;
            }

            if (_machineToMachineLogin is null)
            {
                _logger.LogWarning("Machine to Machine Login is null, cannot setup SignalR");

                return;
            }

            var signalREndpoint = await GetSignalREndpoint(_cloudApi, cancellationToken).ConfigureAwait(false);
            // The endpoint's absolute URI becomes the hub URL; the hub authenticates through
            // SignalRAccessTokenProvider.
            _hubClient = GetHubClient(signalREndpoint.AbsoluteUri);
            SetupSignalREvents(_hubClient);
            await _hubClient.StartAsync(cancellationToken).ConfigureAwait(false);
            _logger.LogInformation("Started Listening to SignalR");
        }

        private async Task InitializeCloudApi(CancellationToken cancellationToken)
        {
            // The factory receives the current machine login, so SetupMachineLogin must run before
            // this.
            _cloudApi = _cloudApiFactory(_machineToMachineLogin, _settingsService.CloudAPIBaseUrl.AbsoluteUri);
            await _cloudApi.InitializeAsync(cancellationToken, "1.0").ConfigureAwait(false);
        }

        private void SetupMachineLogin()
        {
            // Reuses an existing login; Stop nulls it, so after each Stop a new one is created.
            if (_machineToMachineLogin is not null)
                return;
            _machineToMachineLogin = _machineToMachineLoginFactory(
                _settingsService.CloudLoginBaseUrl.AbsoluteUri,
                "YOUR_CLIENT_ID",
                "YOUR_CLIENT_SECRET",
                new[] { "https://auth.range-provider.example/dr/play" });
        }

        private async Task RefreshTokenWhenExpired(CancellationToken cancellationToken)
        {
            // Both are cleared by Stop, so a loop that wakes after a stop ends here.
            if (_pinCode is null || _cloudApi is null)
                return;

            var currentTime  = DateTime.UtcNow;
            // Refreshes ten seconds before expiry; for example a pin that expires 300 seconds from
            // now gives a delay of 290 seconds.
            var timeToDelay = _pinCode.ExpireDateTime
                              - TimeSpan.FromSeconds(10)
                              - currentTime;

            _logger.LogInformation("Refreshing Pin {PinCode} in {Delay}",
                _pinCode.PinCode,
                timeToDelay);
            await Task.Delay(timeToDelay,
                    cancellationToken)
                .ConfigureAwait(false);

            _logger.LogInformation("Refreshing Pin {PinCode} now", _pinCode.PinCode);
            var oldPin = _pinCode;
            // RefreshPin may fall back to a brand-new pin when the old one is not found, so the
            // code can differ from the old one.
            _pinCode = (await RefreshPin(_pinCode, _cloudApi.PinApi, cancellationToken).ConfigureAwait(false));
            if (_pinCode is not null)
            {
                // The hub is signed in again only when the code changed; a refreshed pin with the
                // same code keeps the existing sign-in.
                if (oldPin.PinCode != _pinCode.PinCode)
                    await _hubClient.InvokeAsync("PinCodeSignIn", _pinCode.PinCode, cancellationToken)
                        .ConfigureAwait(false);
                _logger.LogInformation("Refreshed Pin {PinCode}", _pinCode.PinCode);
               
                _eventService.GetEvent<PinChangedEvent>()
                    .Publish(new PinChangedEventArgs
                        { IsConnected = _lastHeartBeatConnected ?? true, Pin = _pinCode });

                // Schedules the next cycle with the same token instead of looping, so a single
                // cancellation from Restart stops the chain.
                Task.Run(() => RefreshTokenWhenExpired(cancellationToken),
                    cancellationToken);
                return;
            }

            // A null result ends the loop for good; nothing here schedules a new pin, so the
            // server waits for the next Restart.
            _logger.LogWarning("Refreshing pin didn't yield a new pin. Stopping refreshing...");
        }

        private void SetupSignalREvents(HubConnection hubClient)
        {
            // The PinCodeSignIn reply carries the host, session and token used to join the hub
            // groups; they are stored on the service and the join runs in the background.
            hubClient.On<Event<PinCodeSignInModel>>("PinCodeSignIn",
                (Event<PinCodeSignInModel> message) =>
                {
                    _hostId    = message.Data.HostId;
                    _sessionId = message.Data.SessionId;
                    _token     = message.Data.Token;
                    Task.Run(async () => await JoinGroups(hubClient, _token, _sessionId, _hostId, _logger));
                });

            hubClient.On<Event<UserJoinedSessionModel>>("UserJoinedSession",
                (Event<UserJoinedSessionModel> message) =>
                {
                    // The refresh token belongs to the player who joined, and is passed on so the
                    // device can sign in as that player.
                    var refreshToken = message.Data.RefreshToken;
                    Task.Run(() => LoginUser(refreshToken));
                });
        }

        private async Task LoginUser(string refreshToken, CancellationToken cancellationToken = default)
        {
            // Only a device running under a temporary account signs in as the joining player;
            // otherwise the message is ignored.
            if (!_settingsService.TemporaryAccount)
            {
                return;
            }
            _logger.LogInformation("UserJoinedSession!");
            // The exchange uses the machine login's token together with the player's refresh
            // token, so a machine login must already exist.
            var refreshLogin = _refreshTokenLoginFactory(
                "YOUR_CLIENT_ID",
                _machineToMachineLogin.Token,
                refreshToken,
                DateTimeOffset.UtcNow);

            refreshLogin.BaseUrl = _settingsService.CloudLoginBaseUrl.AbsoluteUri;

            try
            {
                await refreshLogin.GetToken(cancellationToken).ConfigureAwait(false);
                _logger.LogInformation("Got refresh token");
                // The login service receives the new tokens and the login object itself, after
                // which the signed-in check in Start causes later starts to be skipped.
                await _loginService.UpdateToken(refreshLogin.Token,
                        refreshLogin.RefreshToken,
                        refreshLogin.TokenExpiration,
                        refreshLogin,
                        cancellationToken)
                    .ConfigureAwait(false);
                _logger.LogInformation("Updated token");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Logging in failed :(");
            }
        }

        /// <summary>
        /// Static and given everything as parameters, so it works from the values captured when the
        /// sign-in message arrived.
        /// </summary>
        private static async Task JoinGroups(HubConnection hubClient,
            string?                                        token,
            string?                                        sessionId,
            string?                                        hostId,
            ILogger                                        logger)
        {
            try
            {
                // Joins two groups, one for the host topic and one for the session topic.
                var groups = new List<string>
                {
                    Topics.GetHostTopic(hostId),
                    Topics.GetSessionTopic(sessionId)
                };
                logger.LogInformation("Joining SignalR groups: {Groups}", groups);

                await hubClient.InvokeAsync("JoinGroups",
                        new JoinGroupsMessage
                            { Token = token, Groups = groups })
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Failed joining SignalR groups");
            }
        }

        private async Task<PinCodeModel?> GetPin(IPinApi       pinApi,
            CancellationToken                                  cancellationToken = default)
        {
            try
            {
                // Each request uses the device id as host and a new GUID as session id, so every
                // new pin starts a new session.
                var pinCodeRequest = new PinCodeRequest
                    { HostId = _platformHelperService.DeviceId, SessionId = Guid.NewGuid().ToString() };
                _logger.LogInformation("Getting Pin Code. HostId: {HostId}, SessionId: {SessionId}",
                    pinCodeRequest.HostId,
                    pinCodeRequest.SessionId);
                // DefaultRetryPolicy comes from the base class; only when it gives up does the
                // exception reach the catch below, which turns every failure into null.
                return await DefaultRetryPolicy.ExecuteAsync(ct => pinApi.GetPinCode(pinCodeRequest,
                            _machineToMachineLogin,
                            ct,
                            "1.0"),
                        cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to Get Pin Code");
            }

            return null;
        }

        private async Task<PinCodeModel?> RefreshPin(PinCodeModel pin,
            IPinApi                                               pinApi,
            CancellationToken                                     cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Refreshing Pin Code. Pin: {Pin}, SessionId: {SessionId}",
                    pin.PinCode, pin.SessionId);

                return await DefaultRetryPolicy.ExecuteAsync(ct => pinApi.RefreshPinCode(pin,
                            _machineToMachineLogin,
                            ct,
                            "1.0"),
                        cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (ApiRequestException e)
            {
                // A not-found pin is replaced by requesting a new one; any other API error returns
                // null, and exceptions of other types reach the caller.
                if (e.StatusCode == HttpStatusCode.NotFound)
                {
                    _logger.LogWarning(e, "Refreshing pin failed");
                    return await GetPin(pinApi, cancellationToken).ConfigureAwait(false);
                }
            }

            return null;
        }

        private async Task ReleasePin(PinCodeModel pin,
            IPinApi                                 pinApi,
            CancellationToken                       cancellationToken)
        {
            try
            {
                _logger.LogInformation("Releasing Pin Code {Pin}. SessionId: {SessionId}",
                    pin.PinCode,
                    pin.SessionId);
                var timeoutPolicy = Policy.TimeoutAsync(5);
                // Retry wraps timeout, so each single release attempt is limited to five seconds
                // and the retry policy repeats timed-out attempts.
                await Policy.WrapAsync(DefaultRetryPolicy, timeoutPolicy)
                    .ExecuteAsync(ct => pinApi.ReleasePinCode(pin,
                            _machineToMachineLogin,
                            ct,
                            "1.0"),
                        cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Only a not-found response is logged; every exception is caught so Stop always
                // reaches its cleanup.
                if (e is ApiRequestException apiException && apiException.StatusCode == HttpStatusCode.NotFound)
                    _logger.LogWarning("Pin not found, couldn't release...");
            }
        }

        private HubConnection GetHubClient(string signalREndpoint)
        {
            var hubconnection = new HubConnectionBuilder()
                .WithUrl(signalREndpoint,
                    options => { options.AccessTokenProvider = SignalRAccessTokenProvider; })
                .WithAutomaticReconnect(new RetryForeverPolicy())
                .Build();
            hubconnection.Closed += _connectionClosedHandler;

            return hubconnection;
        }

        private Func<Exception, Task> OnConnectionClosed()
        {
            return async error =>
            {
                // Random.Next(0, 5) yields 0 to 4, so the restart waits 0, 1, 2, 3 or 4 seconds,
                // which spreads out reconnects from many devices.
                await Task.Delay(new Random().Next(0,
                    5) * 1000);

                // Starts whichever hub client is current when the delay ends, not necessarily the
                // one that closed.
                if (_hubClient is not null)
                    await _hubClient.StartAsync();
            };
        }

        private Task<string?> SignalRAccessTokenProvider()
        {
            // Stop can null the login while the hub still asks for a token, so it is rebuilt on
            // demand.
            if (_machineToMachineLogin is null)
                SetupMachineLogin();

            return Task.FromResult(_machineToMachineLogin!.Token);
        }

        private static async Task<Uri> GetSignalREndpoint(ICloudClient cloudApi,
            CancellationToken                                          cancellationToken = default)
        {
            // Asks the SignalR API for an endpoint and uses its ConnectionString as the hub URI.
            return (await cloudApi.SignalRApi
                .GetSignalREndpoint(null,
                    cancellationToken,
                    "1.0")
                .ConfigureAwait(false)).ConnectionString;
        }

        public async Task Restart(CancellationToken cancellationToken = default)
        {
            // Cancelling the previous source stops any refresh loop and any earlier restart still
            // running on that token.
            _restartCancellationTokenSource?.Cancel();
            _restartCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var token = _restartCancellationTokenSource.Token;
            // Stop and Start share one token, so a later Restart cancels this whole sequence.
            await Stop(token).ConfigureAwait(false);
            await Start(token).ConfigureAwait(false);
        }

        private void OnHeartBeat(object sender, HeartBeatEventArgs e)
        {
            var connected = e.Connected;
            // The first heartbeat only records the state, because there is no earlier state to
            // compare with.
            if (!_lastHeartBeatConnected.HasValue)
            {
                _lastHeartBeatConnected = connected;

                return;
            }

            // Down on both the last and the current beat republishes the disconnected state with
            // no pin on every such heartbeat.
            if (!_lastHeartBeatConnected.Value && !connected)
            {
                _logger.LogInformation("Heartbeat detected connection lost");
                _eventService
                    .GetEvent<PinChangedEvent>()
                    .Publish(new PinChangedEventArgs
                        { IsConnected = false, Pin = null });
            }

            // Uses the previous state: if the link was up and the last start faulted or was
            // canceled, the server is restarted.
            if (_lastHeartBeatConnected.Value &&
                _connectingTask is not null &&
                (_connectingTask.IsCanceled ||
                 _connectingTask.IsFaulted))
            {
                _logger.LogInformation("Heartbeat detected connection faulted or canceled, restarting Pin Server...");
                Task.Run(() => Restart());
            }

            // Going from down to up always restarts, because the pin and hub may be stale after
            // the outage.
            if (!_lastHeartBeatConnected.Value && connected)
            {
                _logger.LogInformation("Heartbeat detected connection restored, restarting Pin Server...");
                Task.Run(() => Restart());
            }

            _lastHeartBeatConnected = connected;
        }

        /// <summary>
        /// Exponential back-off for hub reconnects with no retry limit.
        /// </summary>
        private class RetryForeverPolicy : IRetryPolicy
        {
            public TimeSpan? NextRetryDelay(RetryContext retryContext)
            {
                var count = retryContext.PreviousRetryCount;

                // The first two retries both wait two seconds: counts 0 and 1 give 2 s, then 2
                // gives 4 s and 3 gives 8 s, doubling without a cap.
                if (count <= 0)
                    count = 1;
                return TimeSpan.FromSeconds(Math.Pow(2,
                    count));
            }
        }
    }
}

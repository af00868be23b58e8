/*
 * Connects this app to a SignalR hub with a PIN code. Connect fetches the hub endpoint from the
 * cloud API, builds a connection whose access token comes from the current login, starts it and
 * invokes PinCodeSignIn. It then waits on a completion source with TimeoutAfter(20000, ...). The
 * server's PinCodeSignIn message handler stores the host, session and token and runs JoinUser in
 * the background. JoinUser joins the player and session groups and the host, then completes that
 * source. Connection flags raise change events only on real changes, and failures set
 * LastConnectFailReason before raising Error.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Events.Bays;
using SyvaTro.DrivingRangeApp.Models.Pin;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.Golf.Events;
using SyvaTro.Golf.Events.Models;
using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class PinClientService : IPinClientService
    {
        private readonly ILogger<PinClientService> _logger;
        private readonly IProfileService _profileService;
        private readonly ILoginService _loginService;
        private readonly IErrorHandlingService _errorHandlingService;

        private HubConnection _hubClient;
        private string _sessionId;
        private bool _isConnected;
        private bool _isConnecting;
        private string _hostId;
        private string _token;
        /// <summary>
        /// Created fresh for each connect attempt. JoinUser completes it with true or false, and a
        /// false result does not throw, so Connect then returns normally after JoinUser has already
        /// raised Error.
        /// </summary>
        private TaskCompletionSource<bool> _connectCompletionSource;

        public event EventHandler<bool> ConnectionChanged;

        public event EventHandler<bool> ConnectingChanged;

        public event EventHandler Error;

        /// <summary>
        /// ConnectionChanged fires only when the value actually changes; IsConnecting below follows
        /// the same rule.
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            private set
            {
                if (_isConnected == value)
                {
                    return;
                }

                _isConnected = value;
                ConnectionChanged?.Invoke(this, _isConnected);
            }
        }

        public bool IsConnecting
        {
            get { return _isConnecting; }
            private set
            {
                if (_isConnecting == value)
                {
                    return;
                }

                _isConnecting = value;
                ConnectingChanged?.Invoke(this, _isConnecting);
            }
        }

        public ConnectFailReason LastConnectFailReason { get; set; }

        public PinClientService(ILogger<PinClientService> logger,
                          IProfileService profileService,
                          ILoginService loginService,
                          IErrorHandlingService errorHandlingService)
        {
            _logger = logger;
            _profileService = profileService;
            _loginService = loginService;
            _errorHandlingService = errorHandlingService;
        }

        public async Task Connect(PinModel pin, CancellationToken cancellationToken = default)
        {
            // A call made while already connected or connecting returns without raising any event.
            if (IsConnected || IsConnecting)
            {
                return;
            }

            if (_loginService.Login == null)
            {
                LastConnectFailReason = ConnectFailReason.Error;
                Error?.Invoke(this, EventArgs.Empty);
                return;
            }

            try
            {
                // Cancelling the token later runs Disconnect(true) on the thread pool, which
                // reports failure reason None through Error.
                cancellationToken.Register(() => Task.Run(() => Disconnect(true)));

                IsConnecting = true;
                _hostId = null;
                _sessionId = null;
                // Reset before any awaits, so the sign-in handler and JoinUser complete this
                // attempt's source.
                _connectCompletionSource = new TaskCompletionSource<bool>();

                var signalREndpoint = await GetSignalREndpoint(cancellationToken).ConfigureAwait(false);
                // Stops before building a hub if cancellation arrived during the endpoint fetch.
                cancellationToken.ThrowIfCancellationRequested();

                _hubClient = GetHubClient(signalREndpoint.AbsoluteUri);
                // The handler is registered before StartAsync and the sign-in call, so the
                // server's PinCodeSignIn reply is caught.
                SetupGroups(_hubClient);

                await _hubClient.StartAsync(cancellationToken).ConfigureAwait(false);

                await _hubClient.InvokeAsync("PinCodeSignIn", pin.PinCode, cancellationToken).ConfigureAwait(false);

                // A TimeoutException here is recorded below as ConnectFailReason.Timeout.
                await _connectCompletionSource.Task.TimeoutAfter(20000, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to Connect to SignalR Hub");
                IsConnecting = false;
                IsConnected = false;
                _hostId = null;
                _sessionId = null;

                // The field is cleared before disposing, so no other code path uses the failed
                // connection.
                var failedHubClient = _hubClient;
                _hubClient = null;
                if (failedHubClient != null)
                {
                    await failedHubClient.DisposeAsync().ConfigureAwait(false);
                }

                if (e is TimeoutException)
                {
                    LastConnectFailReason = ConnectFailReason.Timeout;
                }
                else if (e is TaskCanceledException || e is OperationCanceledException)
                {
                    // Cancellation is not counted as an error reason, though Error is still
                    // raised.
                    LastConnectFailReason = ConnectFailReason.None;
                }
                else
                {
                    LastConnectFailReason = ConnectFailReason.Error;
                }

                Error?.Invoke(this, EventArgs.Empty);
            }
        }

        private void SetupGroups(HubConnection hubClient)
        {
            hubClient.On<Event<PinCodeSignInModel>>("PinCodeSignIn", message =>
            {
                // These values come from the server's reply; the profile id and refresh token are
                // read at the moment the message arrives.
                _hostId = message.Data.HostId;
                _sessionId = message.Data.SessionId;
                _token = message.Data.Token;

                var userId = _profileService.Profile.Id;
                var refreshToken = _loginService.Login.RefreshToken;

                // Fire-and-forget, so the message handler returns at once while JoinUser reports
                // its result through the completion source.
                _ = Task.Run(() => JoinUser(hubClient, userId, _token, refreshToken, _sessionId, _hostId));
            });
        }

        /// <summary>
        /// Stops and disposes any hub, clears host and session, and drops both flags, raising
        /// change events as needed. Error is raised only when timeout is true, which the
        /// cancellation registration in Connect passes.
        /// </summary>
        public async Task Disconnect(bool timeout = false)
        {
            if (_hubClient != null)
            {
                await _hubClient.StopAsync().ConfigureAwait(false);
                await _hubClient.DisposeAsync().ConfigureAwait(false);
                _hubClient = null;
            }

            _hostId = null;
            _sessionId = null;
            IsConnected = false;
            IsConnecting = false;
            if (timeout)
            {
                LastConnectFailReason = ConnectFailReason.None;
                Error?.Invoke(this, EventArgs.Empty);
            }
        }

        private async Task<Uri> GetSignalREndpoint(CancellationToken cancellationToken = default)
        {
            // Requests API version "1.0" and uses the returned ConnectionString as the hub URI.
            var tmiopSignalREndpoint = await _profileService.CloudApi.SignalRApi.GetSignalREndpoint(default, cancellationToken, "1.0").ConfigureAwait(false);
            return tmiopSignalREndpoint.ConnectionString;
        }

        private HubConnection GetHubClient(string signalREndpoint)
        {
            return new HubConnectionBuilder()
                .WithUrl(signalREndpoint, options =>
                {
                    // Reads _loginService.Login.Token each time the connection asks for a token,
                    // rather than once at build time.
                    options.AccessTokenProvider = () =>
                    {
                        return Task.FromResult(_loginService.Login.Token);
                    };
                })
                .Build();
        }

        private async Task JoinUser(HubConnection hubClient, string userId, string token, string refreshToken, string sessionId, string hostId)
        {
            try
            {
                // Joins the player topic and the session topic, using the token from the server's
                // sign-in message.
                await hubClient.InvokeAsync("JoinGroups", new JoinGroupsMessage()
                {
                    Token = token,
                    Groups = new List<string>()
                    {
                        Topics.GetPlayerTopic(userId),
                        Topics.GetSessionTopic(sessionId),
                    }
                }).ConfigureAwait(false);

                // Joins the host after the groups and also sends the login's refresh token.
                await hubClient.InvokeAsync("JoinHost", new JoinHostMessage()
                {
                    Token = token,
                    RefreshToken = refreshToken,
                    SessionId = sessionId,
                    HostId = hostId,
                }).ConfigureAwait(false);

                // The service counts as connected only after both joins succeed.
                IsConnected = true;
                IsConnecting = false;

                _connectCompletionSource?.TrySetResult(true);
            }
            catch (Exception e)
            {
                // Reports the failure here, because Connect's catch never sees this exception.
                _logger.LogError(e, "Failed to Join User");
                IsConnected = false;
                IsConnecting = false;
                LastConnectFailReason = ConnectFailReason.Error;
                Error?.Invoke(this, EventArgs.Empty);

                _connectCompletionSource?.TrySetResult(false);
            }
        }
    }
}

/*
 * Lets a caller await the end of a session. HandleSessionEnded stores the end arguments and
 * completes a pending wait. WaitForSessionEnded either returns stored arguments at once or starts
 * a new wait that the caller's token can cancel.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Session.Events;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.MessageHandlers
{
    public class WaitForSessionEndedMessageHandler : SessionMessageHandlerBase
    {
        private TaskCompletionSource<SessionEndedEventArgs> _tcs;
        private SessionEndedEventArgs _args;

        public WaitForSessionEndedMessageHandler(
            ILogger<WaitForSessionEndedMessageHandler> logger,
            ISiteService siteService,
            ISessionContainer sessionContainer,
            IQuavitoEventService eventAggregator,
            CancellationToken cancellationToken = default)
            : base(logger, sessionContainer, siteService, eventAggregator, cancellationToken)
        {
        }

        public override void HandleSessionEnded(SessionEndedEventArgs args)
        {
            Logger.LogInformation($"The session is about to end, reason: {args.Reason}. Lets try to do it nicely. (player id: {SessionContainer.PlayerId}, session id {SessionContainer?.Session.SessionId})");
            // Stored so that a wait starting after the session has already ended returns right
            // away instead of waiting forever.
            _args = args;
            if (_tcs == null)
            {
                _tcs = new TaskCompletionSource<SessionEndedEventArgs>();
            }

            _tcs.TrySetResult(args);
        }

        public async Task<SessionEndedEventArgs> WaitForSessionEnded(CancellationToken cancellationToken = default)
        {
            if (_args != null)
            {
                return _args;
            }

            if (_tcs != null)
            {
                // Only one wait is live at a time: starting a new one cancels the previous one,
                // whose await then throws TaskCanceledException.
                _tcs.TrySetCanceled();
                _tcs = null;
            }

            _tcs = new TaskCompletionSource<SessionEndedEventArgs>();

            // Only a real token registers a callback; cancelling it cancels whichever completion
            // source is current when it fires.
            if (cancellationToken != default)
            {
                cancellationToken.Register(() => _tcs?.TrySetCanceled());
            }
            return await _tcs?.Task;
        }
    }
}

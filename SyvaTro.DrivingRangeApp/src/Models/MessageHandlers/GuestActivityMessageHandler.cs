/*
 * Accepts, for a guest session, invitations that come from the current session's player and are
 * addressed to this session, then ties this session's player to the current bay. ProcessEvent
 * reacts only to InvitationReceivedEvent and only logs other types. Handle works in order: it
 * reloads the invitation from the server when its Links are missing, accepts it through the
 * invitation API, associates the player with the bay through the bay API and finally raises
 * OnInviteAccepted. Messages arrive through the base class's queue or replay.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.MessageHandlers
{
    using Activity = SyvaTro.Api.Range.Abstractions.Models.Activity.Activity;

    public class GuestActivityMessageHandler : ActivityMessageHandlerBase
    {
        private readonly ILogger<GuestActivityMessageHandler> _logger;
        private readonly ISessionService _sessionService;
        private readonly ISessionContainer _sessionContainer;
        private readonly IInvitationApi _invitationApi;
        private readonly IBayApi _bayApi;

        private Activity _activity;

        public GuestActivityMessageHandler(ILogger<GuestActivityMessageHandler> logger, IProfileService profileService, ISessionService sessionService, ISessionContainer sessionContainer, IInvitationApi invitationApi, IBayApi bayApi, IErrorHandlingService errorHandlingService) : base(logger, errorHandlingService)
        {
            _logger = logger;
            _sessionService = sessionService;
            _sessionContainer = sessionContainer;
            _invitationApi = invitationApi;
            _bayApi = bayApi;

            // The constructor reads sessionContainer.Session.SessionId, so the container must
            // already hold a session.
            _logger.LogInformation("Created GuestActivityMessageHandler for session " + sessionContainer.Session.SessionId);
        }

        protected override async Task ProcessEvent(ActivityMessage activityMessage, bool replay = false)
        {
            _logger.LogDebug(activityMessage.Type + " (player id: " + _sessionContainer.PlayerId + ", session id: " + _sessionContainer.Session.SessionId + ")");
            switch (activityMessage.Type)
            {
                case "InvitationReceivedEvent":
                    await Handle(activityMessage.Payload.ToObject<Invitation>());
                    break;
            }
        }

        /// <summary>
        /// Raised with EventArgs.Empty only after both the accept call and the bay association have
        /// completed.
        /// </summary>
        public EventHandler OnInviteAccepted;

        private async Task Handle(Invitation evt)
        {
            _logger.LogInformation("Got invitation from " + evt.From.Nickname + " (" + evt.From.Id + ") with Activity " + evt.Activity.Type + " (" + evt.Activity.Id + ") on Bay " + _sessionService.Bay.Name + " (" + _sessionService.Bay.Id + ") (player id: " + _sessionContainer.PlayerId + ", session id: " + _sessionContainer.Session.SessionId + ")");
            // Both must hold: the sender is the player of _sessionService's current session, and
            // the recipient is this handler's session. Example: the current player P invites
            // session S; only the handler created for S accepts, and handlers for other sessions
            // log and ignore the invitation.
            if (evt.From.Id == _sessionService.CurrentSession.PlayerId && evt.To.SessionId == _sessionContainer.Session.SessionId)
            {
                // An invitation without Links is looked up again by its id among the container's
                // incoming invitations, and the server's copy replaces evt.
                if (evt.Links == null)
                {
                    _logger.LogDebug("The invitation has no links - will try to download the invitation though the API");
                    var invitationId = evt.Id;
                    var invitations = await _sessionContainer.GetIncomingInvitationsAsync();
                    evt = invitations.FirstOrDefault(i => i.Id == invitationId);
                    // On a miss it waits 2 seconds and looks once more. A second miss logs
                    // critical and returns, so nothing is accepted and OnInviteAccepted is not
                    // raised.
                    if (evt == null)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(2));
                        invitations = await _sessionContainer.GetIncomingInvitationsAsync();
                        evt = invitations.FirstOrDefault(i => i.Id == invitationId);
                        if (evt == null)
                        {
                            _logger.LogCritical("The invitation " + invitationId + " was not found on the server (even after a retry), can not invite player (player id: " + _sessionContainer.PlayerId + ", session id: " + _sessionContainer.Session.SessionId + ")");
                            return;
                        }
                    }
                }

                _logger.LogDebug("Invitation API links: " + string.Join("\n\t", evt.Links.ToList().Select(kvp => kvp.Key + ": " + kvp.Value.Href + " (" + kvp.Value.Method + ")")));
                // Acceptance uses the container's Login. An exception here or in the bay
                // association below ends Handle, so the later steps and the event are skipped.
                await _invitationApi.AcceptAsync(evt, _sessionContainer.Login);
                // The activity of the accepted invitation is kept in _activity.
                _activity = evt.Activity;
                _logger.LogDebug("Accepted the invitation (player id: " + _sessionContainer.PlayerId + ", session id: " + _sessionContainer.Session.SessionId + ")");
                // The player is associated with the bay from _sessionService, in the accepted
                // invitation's activity.
                await _bayApi.AssociatePlayerWithBayAsync(_sessionService.Bay, _sessionContainer.PlayerId, evt.Activity.Id, _sessionContainer.Login);
                _logger.LogInformation("Associated " + _sessionContainer.PlayerId + " with Bay " + _sessionService.Bay.Name + " (player id: " + _sessionContainer.PlayerId + ", session id: " + _sessionContainer.Session.SessionId + ")");
                if (OnInviteAccepted != null)
                {
                    OnInviteAccepted(this, EventArgs.Empty);
                }
            }
            else
            {
                _logger.LogDebug("Ignore invitation " + evt.Id + " - evt.From.Id: " + evt.From.Id + ", _sessionService.CurrentSession.PlayerId: " + _sessionService.CurrentSession.PlayerId + " - evt.To.SessionId: " + evt.To.SessionId + ", _sessionContainer.Session.SessionId: " + _sessionContainer.Session.SessionId + " (player id: " + _sessionContainer.PlayerId + ")");
            }
        }
        /// <summary>
        /// Delegate signature for creating a guest handler from a session container and the two
        /// APIs; the other constructor arguments are not part of it.
        /// </summary>
        public delegate GuestActivityMessageHandler Factory(ISessionContainer sessionContainer, IInvitationApi invitationApi, IBayApi bayApi);
    }
}

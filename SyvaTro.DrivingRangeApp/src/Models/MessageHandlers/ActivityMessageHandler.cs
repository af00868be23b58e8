/*
 * Turns activity messages into changes to the session's in-memory activities and into application
 * events. The base class calls ProcessEvent for each queued or replayed message. ProcessEvent
 * picks a handler by the message's Type string, deserializes the JSON payload into the matching
 * argument type and calls that overload. Handlers that touch an activity find it through
 * GetActivity, update its Players or Bays list, then publish through the event service, so
 * subscribers see the updated activity. Unrecognized types are ignored, and no handler awaits
 * anything.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Events.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.MessageHandlers
{
    using Activity = SyvaTro.Api.Range.Abstractions.Models.Activity.Activity;

    public class ActivityMessageHandler : ActivityMessageHandlerBase
    {
        private readonly ILogger<ActivityMessageHandler> _logger;
        private readonly ISessionContainer _sessionContainer;
        /// <summary>
        /// Every outgoing notification goes through GetEvent&lt;T&gt;().Publish on this service; T
        /// selects the event channel and the argument is what subscribers receive.
        /// </summary>
        private readonly IQuavitoEventService _eventAggregator;

        public ActivityMessageHandler(ILogger<ActivityMessageHandler> logger, ISessionContainer sessionContainer, IQuavitoEventService eventAggregator, IErrorHandlingService errorHandlingService) : base(logger, errorHandlingService)
        {
            _logger = logger;
            _sessionContainer = sessionContainer;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Only PlayerJoinedActivityEvent gets the replay flag; every other handler behaves the
        /// same for live and replayed messages. Cases written with nameof match the event class
        /// name, e.g. nameof(BayActivityStartedEvent) is the string "BayActivityStartedEvent", so
        /// renaming that class changes the accepted type string.
        /// </summary>
        protected override Task ProcessEvent(ActivityMessage activityMessage, bool replay = false)
        {
            // The type of every message is logged at information level, including types that match
            // no case.
            _logger.LogInformation(activityMessage.Type);
            switch (activityMessage.Type)
            {
                case "InvitationReceivedEvent":
                    Handle(activityMessage.Payload.ToObject<Invitation>());
                    break;

                case "InvitationDeclinedEvent":
                    Handle(activityMessage.Payload.ToObject<InvitationDeclinedEventArgs>());
                    break;

                case "InvitationWithdrawnEvent":
                    Handle(activityMessage.Payload.ToObject<InvitationWithdrawnEventArgs>());
                    break;

                case "PlayerJoinedActivityEvent":
                    Handle(activityMessage.Payload.ToObject<Models.Events.Activity.PlayerJoinedEventArgs>(), replay);
                    break;

                case "PlayerLeftActivityEvent":
                    Handle(activityMessage.Payload.ToObject<PlayerLeftActivityEventArgs>());
                    break;

                case nameof(BayActivityStartedEvent):
                    Handle(activityMessage.Payload.ToObject<BayActivityStartedEventArgs>());
                    break;

                case nameof(BayActivityEndedEvent):
                    Handle(activityMessage.Payload.ToObject<BayActivityEndedEventArgs>());
                    break;

                case nameof(ActivityExpiringEvent):
                    Handle(activityMessage.Payload.ToObject<ActivityExpiringEventArgs>());
                    break;

                case nameof(ActivityEndedEvent):
                    Handle(activityMessage.Payload.ToObject<ActivityEndedEventArgs>());
                    break;

                case nameof(ActivityMessageReceivedEvent):
                    Handle(activityMessage.Payload.ToObject<ActivityMessageReceivedEventArgs>());
                    break;

                case nameof(PlayerClubChangedEvent):
                    Handle(activityMessage.Payload.ToObject<PlayerClubChangedEventArgs>());
                    break;

                case nameof(PlayerBayChangedEvent):
                    Handle(activityMessage.Payload.ToObject<PlayerBayChangedEventArgs>());
                    break;

                case "CurrentBayPlayerChangedEvent":
                    Handle(activityMessage.Payload.ToObject<CurrentBayPlayerChangedEventArgs>());
                    break;

                case "ShotTakenEvent":
                    Handle(activityMessage.Payload.ToObject<ShotTakenEventArgs>());
                    break;

                case "SafetyBorderAlertTriggeredEvent":
                    Handle(activityMessage.Payload.ToObject<SafetyBorderAlertEventArgs>());
                    break;
            }

            // Every handler runs synchronously, so the work is already finished when this
            // completed task is returned.
            return Task.FromResult(true);
        }

        /// <summary>
        /// An invitation whose sender session is this session is dropped. Any other invitation is
        /// published unchanged as a PlayerInvitedEvent.
        /// </summary>
        private void Handle(Invitation evt)
        {
            // We don't care about invitations sent by the CurrentPlayer
            if (evt.From.SessionId == _sessionContainer.Session.SessionId)
            {
                return;
            }

            _eventAggregator
                .GetEvent<PlayerInvitedEvent>()
                .Publish(evt);
        }

        private void Handle(ActivityMessageReceivedEventArgs evt)
        {
            _eventAggregator
                .GetEvent<ActivityMessageReceivedEvent>()
                .Publish(evt);
        }

        private void Handle(InvitationDeclinedEventArgs evt)
        {
        }

        private void Handle(InvitationWithdrawnEventArgs evt)
        {
        }

        /// <summary>
        /// The join is applied only when the activity is known; if GetActivity returns null,
        /// nothing is changed or published.
        /// </summary>
        private void Handle(Models.Events.Activity.PlayerJoinedEventArgs evt, bool isReplay)
        {
            var activity = GetActivity(evt.Activity.Id);

            if (activity == null)
            {
                return;
            }

            // The Any check keeps at most one entry per player id, so replaying a join that is
            // already applied does not add the player a second time.
            if (!activity.Players.Any(p => p.Id == evt.Player.Id))
            {
                activity.Players.Add(
                    new ActivityPlayer
                    {
                        Id = evt.Player.Id,
                        Nickname = evt.Player.Nickname,
                        SessionId = evt.Player.SessionId
                    });
            }

            // IsReplay is set on the published arguments so subscribers can tell joins replayed
            // from history apart from live joins.
            evt.IsReplay = isReplay;
            _eventAggregator
                .GetEvent<PlayerJoinedEvent>()
                .Publish(evt);
        }

        private void Handle(PlayerLeftActivityEventArgs evt)
        {
            var activity = GetActivity(evt.Activity.Id);

            if (activity == null)
            {
                return;
            }

            // A missing player is not an error: the leave is still published, as long as the
            // activity itself is known.
            var player = activity.Players.FirstOrDefault(p => p.Id == evt.Player.Id);
            if (player != null)
            {
                activity.Players.Remove(player);
            }

            _eventAggregator
                .GetEvent<PlayerLeftEvent>()
                .Publish(evt);
        }

        private void Handle(BayActivityStartedEventArgs evt)
        {
            var activity = GetActivity(evt.Activity.Id);

            // If the activity already lists a bay with this id, the start counts as a duplicate
            // and is not published. If the activity is not found, the comparison is null == true,
            // which is false, so execution goes on.
            if (activity?.Bays.Any(b => b.Id == evt.Bay.Id) == true)
            {
                return;
            }

            // With an unknown activity, ?. skips the Add, yet the event below is still published.
            activity?.Bays.Add(evt.Bay);

            _eventAggregator
                .GetEvent<BayActivityStartedEvent>()
                .Publish(evt);
        }

        private void Handle(BayActivityEndedEventArgs evt)
        {
            var activity = GetActivity(evt.Activity.Id);
            // SingleOrDefault throws if the activity lists two bays with the same id; a null
            // activity or an unlisted bay yields null.
            var bay = activity?.Bays.SingleOrDefault(b => b.Id == evt.Bay.Id);

            if (bay != null)
            {
                activity.Bays.Remove(bay);
            }

            // The end of a bay's activity reaches subscribers as an ActivityEndedEvent built from
            // the bay event's activity, reason, event id and timestamp. It is published whether or
            // not the activity or the bay was found.
            _eventAggregator
                .GetEvent<ActivityEndedEvent>()
                .Publish(new ActivityEndedEventArgs
                {
                    Activity = evt.Activity,
                    Reason = evt.Reason,
                    EventId = evt.EventId,
                    EventTimestamp = evt.EventTimestamp
                });
        }

        private void Handle(ActivityExpiringEventArgs evt)
        {
            _eventAggregator
                .GetEvent<ActivityExpiringEvent>()
                .Publish(evt);
        }

        private void Handle(ActivityEndedEventArgs evt)
        {
            _eventAggregator
                .GetEvent<ActivityEndedEvent>()
                .Publish(evt);
        }

        private void Handle(PlayerClubChangedEventArgs evt)
        {
            var activity = GetActivity(evt.Activity.Id);
            if (activity == null)
            {
                return;
            }

            // SingleOrDefault throws if two players in the activity share an id.
            var actPlayer = activity.Players.SingleOrDefault(p => p.Id == evt.Player.Id);
            if (actPlayer != null)
            {
                // A null Club clears the player's selection by storing null.
                actPlayer.SelectedClubId = evt.Club?.Id;
            }

            // Published only when the activity is known, even if the player was not in its list.
            _eventAggregator
                .GetEvent<PlayerClubChangedEvent>()
                .Publish(evt);
        }

        private void Handle(CurrentBayPlayerChangedEventArgs evt)
        {
        }

        private void Handle(PlayerBayChangedEventArgs evt)
        {
            _eventAggregator
                .GetEvent<PlayerBayChangedEvent>()
                .Publish(evt);
        }

        private void Handle(ShotTakenEventArgs args)
        {
        }

        /// <summary>
        /// The alert type string is mapped to OutOfBoundsEventType. Any other value throws, so the
        /// message is not published. For a replayed message, the exception also stops the rest of
        /// the replayed list.
        /// </summary>
        private void Handle(SafetyBorderAlertEventArgs evt)
        {
            OutOfBoundsEventType type;
            switch (evt.AlertType)
            {
                case "PleaseBeCareful":
                    type = OutOfBoundsEventType.PleaseBeCareful;
                    break;
                case "StaffHasBeenNotified":
                    type = OutOfBoundsEventType.StaffHasBeenNotified;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(evt),
                        evt.AlertType,
                        "SafetyBorderAlertEventArgs.AlertType is not recognized.");
            }

            // Subscribers receive only the enum value, not the original alert arguments.
            _eventAggregator
                .GetEvent<OutOfBoundsEvent>()
                .Publish(type);
        }

        /// <summary>
        /// Returns null when the container, its Activities or a matching activity is missing;
        /// SingleOrDefault throws if two activities share the id.
        /// </summary>
        private Activity GetActivity(string activityId)
        {
            return _sessionContainer?.Activities?.SingleOrDefault(a => a.Id == activityId);
        }

        /// <summary>
        /// Delegate signature for creating a handler bound to a given session container; the
        /// remaining constructor arguments are not part of it.
        /// </summary>
        public delegate ActivityMessageHandler Factory(ISessionContainer sessionContainer);
    }
}

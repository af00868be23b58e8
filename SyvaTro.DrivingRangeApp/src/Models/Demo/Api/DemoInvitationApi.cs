/*
 * Simulates invitations in demo mode by building ActivityMessage objects and sending them straight
 * to WebSockets held by DemoRangeClient's token items. SendInvitationAsync delivers an
 * InvitationReceivedEvent from the host to one guest's socket. AcceptAsync broadcasts a
 * PlayerJoinedActivityEvent for the invited player. Sending requires the current activity to
 * already hold at least one bay. Revoke and decline throw NotImplementedException.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Activity;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    using Activity = SyvaTro.Api.Range.Abstractions.Models.Activity.Activity;

    public class DemoInvitationApi : IInvitationApi
    {
        readonly DemoRangeClient _demoRangeClient;

        public DemoInvitationApi(DemoRangeClient demoRangeClient)
        {
            _demoRangeClient = demoRangeClient;
        }

        /// <summary>
        /// Builds the payload from the session's current activity and from player details looked up
        /// by invitation.To.Id. No other invitation field is read, and nothing checks that the
        /// invitation was ever sent.
        /// </summary>
        public async Task AcceptAsync(Invitation invitation, ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            var message = new ActivityMessage
            {
                Type = "PlayerJoinedActivityEvent",
                Payload = JToken.FromObject(
                    new PlayerJoinedEventArgs
                    {
                        Activity = _demoRangeClient.DemoSessionApi.GetActivityEventActivity(),
                        EventTimestamp = DateTimeOffset.Now,
                        EventId = Guid.NewGuid().ToString(),
                        Player = await _demoRangeClient.GetActivityEventPlayer(invitation.To.Id)
                    })
            };

            // Every demo token's socket receives the joined event, so host and guests all see the
            // new player. Any item without a WebSocket is skipped.
            _demoRangeClient.TokenItems.ForEach(i => i.WebSocket?.SendActivityMessage(message));
        }

        /// <summary>
        /// Sends an invitation from the host to playerId, to that guest's socket only. Both players
        /// are placed on the first bay of the current activity, whichever bay that is. With no bays
        /// an ArgumentException is thrown before anything is sent.
        /// </summary>
        public async Task SendInvitationAsync(Activity activity, string playerId, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            // playerId must resolve to a guest, because guest.Session and guest.TokenItem are used
            // below without null checks.
            PlayerItem guest = _demoRangeClient.FindGuest(playerId);
            var host = await _demoRangeClient.FindHost();
            var bay = _demoRangeClient.DemoSessionApi.CurrentActivity.Bays.FirstOrDefault();
            if (bay == null)
            {
                throw new ArgumentException("Bay not found on current activity in demo mode.");
            }
            var currentBay = new ActivityPlayerBay
            {
                Id = bay.Id,
                Name = bay.Name
            };

            // To carries the guest's session id, while From carries the host's account id from its
            // temporary token and has no SessionId set.
            var message = new ActivityMessage
            {
                Type = "InvitationReceivedEvent",
                Payload = JToken.FromObject(new Invitation
                {
                    Id = Guid.NewGuid().ToString(),
                    Activity = activity,
                    To = new ActivityPlayer
                    {
                        Id = playerId,
                        SessionId = guest.Session.SessionId,
                        Nickname = guest.TokenItem.Nickname,
                        Bay = currentBay
                    },
                    From = new ActivityPlayer
                    {
                        Id = host.TokenItem.TemporaryToken.AccountId,
                        Nickname = host.TokenItem.Nickname,
                        Bay = currentBay
                    },
                    SentAt = DateTimeOffset.Now,
                    Links = new LinksDictionary<string, Link>()
                })
            };
            
            // Only the guest receives this event, and its token item must have a WebSocket because
            // this call has no null-conditional.
            guest.TokenItem.WebSocket.SendActivityMessage(message);
        }

        public Task RevokeAsync(Invitation invitation, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            throw new NotImplementedException();
        }

        public Task DeclineAsync(Invitation invitation, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}

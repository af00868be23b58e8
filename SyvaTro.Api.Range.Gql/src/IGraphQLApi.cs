/*
 * Client contract for the GraphQL endpoint named by EndPoint, covering profile stats, activities,
 * friends and their consents, notification tokens and featured tournaments. Every method is
 * asynchronous and takes an optional ILogin and a CancellationToken. Commands return a bare Task,
 * while queries return Models types.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Gql.Models;

namespace SyvaTro.Api.Range.Gql
{
    public interface IGraphQLApi
    {
        string EndPoint { get; }

        Task<ProfileStats> GetProfileStats(ILogin login = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// By default, take is 30, skip is 0, activityKinds is null and includeHidden is false.
        /// Under those defaults the next page would be take 30, skip 30.
        /// </summary>
        Task<PlayerActivityCollectionSegment> GetActivityList(ILogin login = null, int take = 30, int skip = 0, ActivityKind[] activityKinds = null, bool includeHidden = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// Node exposes only id, so reading more fields needs the concrete type matching
        /// activityKind.
        /// </summary>
        Task<Node> GetActivity(string id, ActivityKind activityKind, ILogin login = null,  CancellationToken cancellationToken = default);

        Task HideActivity(string id, bool hide, ILogin login = null, CancellationToken cancellationToken = default);
        
        Task<Persons> GetAllPersons(ILogin login = null, CancellationToken cancellationToken = default);

        Task<IEnumerable<People>> SearchFriends(string searchTerm, int take = 11, int skip = 0, ILogin login = null, CancellationToken cancellationToken = default);

        Task<Friendship> AddFriend(string friendId, ILogin login = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// friendshipId is a Friendship id. The FriendRequest model holds separate accept, decline
        /// and cancel results.
        /// </summary>
        Task<FriendsStatus> RequestFriendship(string friendshipId, Queries.Friends.FriendshipRequestType requestType, ILogin login = null, CancellationToken cancellationToken = default);
        Task<AllowSearchConsents> AllowFriendsSearchForType(AllowProfileSearch allowSearchType, ILogin login = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// These five each set one consent flag and return a bool, matching single fields of
        /// FriendsConsents.
        /// </summary>
        Task<bool> ModifyFriendsShowEmailConsent(bool show, ILogin login = null, CancellationToken cancellationToken = default);
        Task<bool> ModifyFriendsShowFullNameFriendsConsent(bool show, ILogin login = null, CancellationToken cancellationToken = default);
        Task<bool> ModifyFriendsShowFullNameTournamentsConsent(bool show, ILogin login = null, CancellationToken cancellationToken = default);
        Task<bool> ModifyFriendsShowPictureConsent(bool show, ILogin login = null, CancellationToken cancellationToken = default);
        Task<bool> ModifyFriendsSharePlayedRoundsConsent(bool share, ILogin login = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// UnregisterDevInstanceNotificationToken later takes only the same deviceId.
        /// </summary>
        Task UpdateDevInstanceNotificationToken(
            string tokenId,
            string language,
            DevicePlatform platform,
            string appName,
            string appVersion,
            string deviceId,
            ILogin login = null,
            CancellationToken cancellationToken = default);

        Task UnregisterDevInstanceNotificationToken(
            string deviceId,
            ILogin login = null,
            CancellationToken cancellationToken = default);

        Task<IEnumerable<RemoteTournament>> GetFeaturedTournaments(ILogin login = null, CancellationToken cancellationToken = default);
    }
}

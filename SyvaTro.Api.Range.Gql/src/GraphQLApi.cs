/*
 * Wraps a GraphQL HTTP endpoint behind typed async methods for profile stats, activities, friends,
 * privacy consents, device notification tokens and featured tournaments. Each public method takes
 * the same path: it builds a query object with a lambda that resolves the login, gets the shared
 * client from EnsureGraphQLClient, awaits the query's RefreshToken, sends it, then maps one JSON
 * path under the response's Data into a model. The client instance and the EndPoint it was built
 * for are state shared by all methods. They are rebuilt whenever the endpoint delegate starts
 * returning a different string. Every failure inside the send-and-map block is logged and rethrown
 * as an ErrorResponseException that carries any GraphQL errors the server returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GraphQL;
using GraphQL.Client.Http;
using GraphQL.Client.Serializer.Newtonsoft;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Gql.Models;
using SyvaTro.Api.Range.Gql.Queries;
using SyvaTro.Api.Range.Gql.Queries.Friends;
using SyvaTro.Api.Range.Gql.Queries.FriendsConsents;
using SyvaTro.Api.Range.Gql.Queries.Tournaments;

namespace SyvaTro.Api.Range.Gql
{
    /// <summary>
    /// Implements IGraphQLApi. The public methods share one error contract: argument checks placed
    /// before the try throw directly, and everything inside the try (token refresh, transport,
    /// mapping, cancellation) comes out as ErrorResponseException with the original exception as
    /// inner exception.
    /// </summary>
    public class GraphQLApi : IGraphQLApi
    {
        private readonly ILogger<GraphQLApi> _logger;
        /// <summary>
        /// Supplies the login used whenever a caller passes no explicit ILogin. GetLogin calls it,
        /// so it is invoked per request rather than cached.
        /// </summary>
        private readonly Func<ILogin> _loginFunc;
        /// <summary>
        /// Read on every call to EnsureGraphQLClient, so the target endpoint can change between
        /// requests without building a new GraphQLApi.
        /// </summary>
        private readonly Func<string> _graphQLEndpointFunc;
        /// <summary>
        /// Built lazily and replaced only when the endpoint string differs from EndPoint.
        /// </summary>
        private GraphQLHttpClient _graphQlClient;
        /// <summary>
        /// The endpoint the current client was built for; EnsureGraphQLClient compares it with the
        /// delegate's latest value.
        /// </summary>
        public string EndPoint { get; private set; }

        public GraphQLApi(
            ILoggerFactory loggerFactory,
            Func<ILogin> loginFunc,
            Func<string> graphQLEndpointFunc)
        {
            _logger = loggerFactory.CreateLogger<GraphQLApi>();
            _loginFunc = loginFunc;
            _graphQLEndpointFunc = graphQLEndpointFunc;
            // Builds the first client eagerly, so the endpoint delegate must already return a
            // usable value when the constructor runs.
            EnsureGraphQLClient();
        }

        /// <summary>
        /// Returns the cached client, creating a new one with the Newtonsoft serializer on first
        /// use or when the endpoint changed. Example: the delegate returns "A", so a client for "A"
        /// is built and EndPoint becomes "A". A later call sees "A" again and reuses that client.
        /// If it then returns "B", the comparison fails, and a new client for "B" replaces the old
        /// one.
        /// </summary>
        private GraphQLHttpClient EnsureGraphQLClient()
        {
            var graphQLEndpoint = _graphQLEndpointFunc();
            // Plain string inequality, so any textual difference, such as a trailing slash, counts
            // as a new endpoint.
            if ( _graphQlClient == null || EndPoint != graphQLEndpoint )
            {
                _graphQlClient = new GraphQLHttpClient(
                    graphQLEndpoint,
                    new NewtonsoftJsonSerializer() );

                EndPoint = graphQLEndpoint;
            }

            return _graphQlClient;
        }

        public async Task<ProfileStats> GetProfileStats(
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // The login is wrapped in a lambda rather than resolved here, so the fallback to
            // _loginFunc and the "Login must be provided" error happen only when the query itself
            // invokes it.
            var query = new ProfileStatsGQL( () => GetLogin( login ) );
            var client = EnsureGraphQLClient();
            // Declared outside the try so the catch block can still read the server's GraphQL
            // errors. It stays null if the failure happened before a response arrived.
            GraphQLResponse<JObject> response = null;

            try
            {
                // Awaited before the send. If it throws, response is still null, and the wrapped
                // ErrorResponse has null Errors.
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );

                // Indexes "me" without a null check. If the server answers with errors and no
                // data, this throws inside the try, and the catch then copies each server error
                // message into the ErrorResponse.
                var result = response.Data["me"].ToObject<ProfileStats>();
                if ( result != null )
                {
                    // Stamps every item in Friends.Received with the Received status after
                    // deserialization, so those items carry a status that the mapped JSON alone
                    // does not set here.
                    result.Friends.Received.ToList().ForEach(
                        friendship => {
                            friendship.Status = FriendsStatus.Received;
                        }
                    );
                }
                return result;
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Failed to get profile stats" );
                // Every exception, including cancellation through cancellationToken, is turned
                // into ErrorResponseException with Succeeded false. Each GraphQL error's Message
                // becomes an Error Description.
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task<PlayerActivityCollectionSegment> GetActivityList(
            ILogin login = null,
            int take = 30,
            int skip = 0,
            ActivityKind[] activityKinds = null,
            bool includeHidden = false,
            CancellationToken cancellationToken = default )
        {
            // Paging defaults to 30 items from offset 0. activityKinds may be null and is passed
            // through unchanged together with includeHidden, so any filtering is left to the query
            // object.
            var query = new ActivityListGQL( () => GetLogin( login ), take, skip, activityKinds, includeHidden );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client.SendQueryAsync<JObject>( query, cancellationToken ).ConfigureAwait( false );
                // Returns only the activities segment of the "me" object; the rest of Me is
                // discarded.
                return response.Data["me"].ToObject<Me>().activities;
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Failed to get activity list" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task<Node> GetActivity(
            string id,
            ActivityKind activityKind,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // Checked before the try, so an empty or null id throws ArgumentNullException
            // directly, without logging or wrapping.
            if ( string.IsNullOrEmpty( id ) )
                throw new ArgumentNullException( nameof( id ) );

            // The query shape is chosen by activityKind, which must match the kind later passed to
            // DeserializeActivity.
            var query = ActivityGQL.GetActivityQuery( () => GetLogin( login ), activityKind, id );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client.SendQueryAsync<JObject>(query, cancellationToken).ConfigureAwait(false);
                // The "node" token is turned back into JSON text so DeserializeActivity can parse
                // it again into the concrete type for the kind.
                var json = response.Data["node"].ToString();
                return DeserializeActivity( json, activityKind );
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Failed to get activity list" );
                throw new ErrorResponseException(
                    new ErrorResponse
                    {
                        Succeeded = false,
                        Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                    }, ex );
            }
        }

        /// <summary>
        /// Picks the concrete Node subtype for an activity kind. Two range kinds share
        /// RangePracticeActivity, three range game kinds share RangeGameActivity, and each
        /// remaining listed kind has its own type. A new ActivityKind value needs a case here, or
        /// GetActivity fails for it.
        /// </summary>
        private Node DeserializeActivity( string json, ActivityKind activityKind )
        {
            // Strings, ISO times among them, stay as the server sent them.
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            // Example: RANGE_HIT_IT falls to the RangeGameActivity branch, and
            // RANGE_FIND_MY_DISTANCE parses into the same RangePracticeActivity type as
            // RANGE_PRACTICE.
            switch ( activityKind )
            {
                case ActivityKind.RANGE_PRACTICE:
                    return JsonConvert.DeserializeObject<RangePracticeActivity>( json, settings );
                case ActivityKind.RANGE_FIND_MY_DISTANCE:
                    return JsonConvert.DeserializeObject<RangePracticeActivity>( json, settings );
                case ActivityKind.RANGE_BULLS_EYE:
                    return JsonConvert.DeserializeObject<RangeGameActivity>( json, settings );
                case ActivityKind.RANGE_CAPTURE_THE_FLAG:
                    return JsonConvert.DeserializeObject<RangeGameActivity>( json, settings );
                case ActivityKind.RANGE_HIT_IT:
                    return JsonConvert.DeserializeObject<RangeGameActivity>( json, settings );
                case ActivityKind.COURSE_PLAY:
                    return JsonConvert.DeserializeObject<CoursePlayActivity>( json, settings );
                case ActivityKind.COMBINE_TEST:
                    return JsonConvert.DeserializeObject<CombineTestActivity>( json, settings );
                case ActivityKind.TEST:
                    return JsonConvert.DeserializeObject<TestActivity>( json, settings );
                case ActivityKind.SESSION:
                    return JsonConvert.DeserializeObject<SessionActivity>( json, settings );
                default:
                    // Reached for any kind without a case. Inside GetActivity this exception is
                    // caught and rethrown as ErrorResponseException, with response already set, so
                    // Errors holds whatever the server reported.
                    throw new InvalidOperationException( $"Dunno how to deserialize data for {activityKind}" );
            }
        }

        /// <summary>
        /// Resolves the login for a request: an explicit login wins; otherwise _loginFunc is asked.
        /// If both give null, the request cannot proceed.
        /// </summary>
        private ILogin GetLogin( ILogin login = null )
        {
            // If no login provided then get the logged in SyvaTro login
            if ( login == null )
            {
                login = _loginFunc();
            }

            if ( login == null )
            {
                // Whether this throw is wrapped as ErrorResponseException depends on the query
                // calling the lambda inside the try, for example during RefreshToken.
                throw new InvalidOperationException( "Login must be provided" );
            }

            return login;
        }

        public async Task HideActivity(
            string id,
            bool hide,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // Same up-front id check as GetActivity; it throws before any logging or client work.
            if ( string.IsNullOrEmpty( id ) )
                throw new ArgumentNullException( nameof( id ) );

            // A single mutation covers both directions: hide true hides the activity and false
            // unhides it.
            var query = ActivityGQL.HideMutation( () => GetLogin( login ), id, hide );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                // Sent as a mutation. The response is not read afterwards, so the method completes
                // as soon as the send returns without throwing.
                response = await client.SendMutationAsync<JObject>( query, cancellationToken ).ConfigureAwait( false );
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Failed to hide/unhide activity" );
                throw new ErrorResponseException(
                    new ErrorResponse
                    {
                        Succeeded = false,
                        Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                    }, ex );
            }
        }

        public async Task<Persons> GetAllPersons(
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // Fetches the caller's friends data as one Persons object under "me".
            var query = new FriendsGQL( () => GetLogin( login ) );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );
                // The null-conditional on "me" turns a missing object into an empty Persons
                // instead of an exception, unlike GetProfileStats.
                var result = response.Data["me"]?.ToObject<Persons>();
                return result ?? new Persons();
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Failed to get all friendships" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task<IEnumerable<People>> SearchFriends(
            string searchTerm,
            int take = 11,
            int skip = 0,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // The search term and a page of 11 from offset 0 by default go to the query object
            // unchanged; no trimming or empty check happens here.
            var query = new SearchFriendsGQL( searchTerm, take, skip, () => GetLogin( login ) );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );
                var result = response.Data["me"]?.ToObject<SearchFriends>();
                // Missing "me", SearchItems or People all collapse to an empty array, so callers
                // get a non-null sequence on those paths.
                return result?.Friends.SearchItems?.People ?? Array.Empty<People>();
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Failed to search friends" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task<Friendship> AddFriend(
            string friendId,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // friendId is passed to the query without validation, unlike the id checks in the
            // activity methods.
            var query = new AddFriendGQL( friendId, () => GetLogin( login ) );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );
                var result = response.Data["me"]?.ToObject<AddFriends>();
                // A fresh Friendship is returned when "me" is absent, so callers cannot tell "no
                // data" from a default-valued friendship by null alone.
                return result?.Friends.FriendsStatus ?? new Friendship();
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Failed to add friend" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task<FriendsStatus> RequestFriendship(
            string friendshipId,
            FriendshipRequestType requestType,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // The same query type handles accept, decline and cancel; requestType selects which
            // one is sent and which result branch is read.
            var query = new FriendshipRequestGQL( friendshipId, requestType, () => GetLogin( login ) );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );
                var result = response.Data["me"]?.ToObject<FriendRequest>();
                // Reads only the status branch that matches requestType. Example: Decline reads
                // Statuses.Decline.Status. A null result gives the default FriendsStatus value. An
                // unrecognised requestType throws ArgumentOutOfRangeException after the request
                // was already sent, and the catch wraps it.
                return requestType switch
                {
                    FriendshipRequestType.Accept => result?.Statuses.Accept.Status ?? default,
                    FriendshipRequestType.Decline => result?.Statuses.Decline.Status ?? default,
                    FriendshipRequestType.Cancel => result?.Statuses.Cancel.Status ?? default,
                    _ => throw new ArgumentOutOfRangeException( nameof( requestType ), requestType, null )
                };
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Friendship request failed" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task<AllowSearchConsents> AllowFriendsSearchForType(
            AllowProfileSearch allowSearchType,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // Sends the new search permission and reads back the stored consents from the same
            // response.
            var query = new AllowFriendsSearchGQL( allowSearchType, () => GetLogin( login ) );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );
                // Walks me, then profile, then allowSearch; null at any step yields a new
                // AllowSearchConsents rather than null.
                var result = response.Data["me"]?["profile"]?["allowSearch"]?.ToObject<AllowSearchConsents>();
                return result ?? new AllowSearchConsents();
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Modifying allowed search Friends consents failed" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task<bool> ModifyFriendsShowEmailConsent(
            bool show,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // Sends the new show-email flag and returns the value the server echoes back.
            var query = new FriendsShowEmailGQL( show, () => GetLogin( login ) );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );
                var result = response.Data["me"]?["profile"]?["showEmail"]?.ToObject<ShowEmailConsent>();
                // False is returned both when the server reports false and when any step of the
                // path is missing, so false alone does not confirm the change.
                return result?.ShowEmail ?? false;
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Modifying show Friends email consents failed" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task<bool> ModifyFriendsShowPictureConsent(
            bool show,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // Same pattern as the email consent, reading the showPicture field of the profile.
            var query = new FriendsShowPictureGQL( show, () => GetLogin( login ) );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );
                var result = response.Data["me"]?["profile"]?["showPicture"]?.ToObject<ShowPictureConsent>();
                // Falls back to false when the showPicture object is absent.
                return result?.ShowPicture ?? false;
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Modifying show Friends name consents failed" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task<bool> ModifyFriendsSharePlayedRoundsConsent(
            bool share,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // Sends the share-played-rounds flag and reads the stored value back from the profile.
            var query = new FriendsSharePlayedRoundsGQL( share, () => GetLogin( login ) );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );
                var result = response.Data["me"]?["profile"]?["sharePlayedRounds"]?.ToObject<SharePlayedRoundsConsent>();
                // Falls back to false when sharePlayedRounds is absent, the same as a real false
                // from the server.
                return result?.SharePlayedRounds ?? false;
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Modifying share Friends played rounds consents failed" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task<bool> ModifyFriendsShowFullNameFriendsConsent(
            bool show,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // Here the client is fetched before the query object is built. Only the login lambda
            // depends on caller input, and it is not resolved at this point.
            var client = EnsureGraphQLClient();
            var query = new FriendsShowFullNameFriendsGQL( show, () => GetLogin( login ) );
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );
                // Reads showFullNameForFriends under me.profile and maps it to its consent model.
                var result = response.Data["me"]?["profile"]?["showFullNameForFriends"]?.ToObject<ShowFullNameFriendsConsent>();
                // Returns false when any part of the path is missing.
                return result?.ShowFullNameForFriends ?? false;
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Modifying show Friends name consents failed" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task<bool> ModifyFriendsShowFullNameTournamentsConsent(
            bool show,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // Same ordering and pattern as the friends full-name consent, for the tournament
            // setting.
            var client = EnsureGraphQLClient();
            var query = new FriendsShowFullNameTournamentGQL( show, () => GetLogin( login ) );
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );
                var result =
                    response.Data["me"]?["profile"]?["showFullNameForTournaments"]?
                        .ToObject<ShowFullNameTournamentsConsent>();
                // Returns false when showFullNameForTournaments or any parent is absent.
                return result?.ShowFullNameForTournaments ?? false;
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Modifying show Friends name consents failed" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }

        public async Task UpdateDevInstanceNotificationToken(
            string tokenId,
            string language,
            DevicePlatform platform,
            string appName,
            string appVersion,
            string deviceId,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // The static factory builds the mutation from the device and app details as given;
            // none are checked here, and platform is passed as the enum value.
            var query = DevInstanceGQL.UpdateNotificationToken(
                () => GetLogin( login ),
                tokenId,
                language,
                platform,
                appName,
                appVersion,
                deviceId );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                // As with HideActivity, the response body is not read, and only an exception from
                // the send marks failure.
                response = await client.SendMutationAsync<JObject>( query, cancellationToken ).ConfigureAwait( false );
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Failed to update device instance notification token" );
                throw new ErrorResponseException(
                    new ErrorResponse
                    {
                        Succeeded = false,
                        Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                    }, ex );
            }
        }

        public async Task UnregisterDevInstanceNotificationToken(
            string deviceId,
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            // Unregistering needs only the device id and the login; the token is not sent.
            var query = DevInstanceGQL.UnregisterNotificationToken(
                () => GetLogin( login ),
                deviceId );
            var client = EnsureGraphQLClient();
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                // Sent as a mutation; success means the send returned without throwing.
                response = await client.SendMutationAsync<JObject>( query, cancellationToken ).ConfigureAwait( false );
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Failed to unregister notification token" );
                throw new ErrorResponseException(
                    new ErrorResponse
                    {
                        Succeeded = false,
                        Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                    }, ex );
            }
        }

        public async Task<IEnumerable<RemoteTournament>> GetFeaturedTournaments(
            ILogin login = null,
            CancellationToken cancellationToken = default )
        {
            var client = EnsureGraphQLClient();
            // The query takes no parameters beyond the login.
            var query = new FeaturedTournamentsGQL( () => GetLogin( login ) );
            GraphQLResponse<JObject> response = null;

            try
            {
                await query.RefreshToken(cancellationToken).ConfigureAwait(false);
                response = await client
                    .SendQueryAsync<JObject>( query, cancellationToken )
                    .ConfigureAwait( false );
                // Reads me.tournaments into RemoteTournaments. A missing object or a null Items
                // collection gives an empty array rather than null.
                var result = response.Data["me"]?["tournaments"]?.ToObject<RemoteTournaments>();
                return result?.Items ?? Array.Empty<RemoteTournament>();
            }
            catch ( Exception ex )
            {
                _logger.LogError( ex, "Getting featured tournaments failed" );
                throw new ErrorResponseException( new ErrorResponse
                {
                    Succeeded = false,
                    Errors = response?.Errors?.Select( err => new Error { Description = err.Message } ).ToList()
                }, ex );
            }
        }
    }
}

/*
 * Loads the user's friends data through a GraphQL client, groups it into display sections, and
 * sends friend additions, friendship requests and searches to the server. GetAllFriends turns one
 * Persons response into at most three sections in a fixed order: received pending requests,
 * played-with people who are not accepted friends, then accepted friends. Empty sections are left
 * out. In the pending and played-with sections, the first entry can carry a translated text
 * counting the remaining entries. A subject lets one part of the app push a friend through
 * RefreshFriend while others subscribe through GetRefreshFriendSubject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Gql;
using SyvaTro.Api.Range.Gql.Models;
using SyvaTro.Api.Range.Gql.Queries.Friends;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Mappers;
using SyvaTro.DrivingRangeApp.Models.Friends;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Friend = SyvaTro.DrivingRangeApp.Models.Friends.Friend;

// ReSharper disable UsageOfDefaultStructEquality

namespace SyvaTro.DrivingRangeApp.Repositories
{
	public class FriendsRepository : IFriendsRepository
	{
		private readonly ILogger<FriendsRepository> _logger;
		/// <summary>
		/// Created lazily on first Value access. The login and the endpoint are passed as delegates
		/// and read only when the factory or client calls them.
		/// </summary>
		private readonly Lazy<IGraphQLApi> _graphQlApi;
		/// <summary>
		/// A plain Subject does not replay, so subscribers only see friends pushed after they
		/// subscribe.
		/// </summary>
		private readonly ISubject<Friend> _onFriendsRefresh = new Subject<Friend>();

		public FriendsRepository(ILogger<FriendsRepository> logger, IProfileService profileService, ISettingsService settingsService, GraphQLApiFactory.Create graphQlApiFactory)
		{
			_logger = logger;
			_graphQlApi = new Lazy<IGraphQLApi>(()
				=> graphQlApiFactory(() => profileService.CloudApi.Login, () => $"{settingsService.CloudAPIBaseUrl.AbsoluteUri}graphql"));
		}

		/// <inheritdoc />
		public IObservable<FriendsSection[]> GetAllFriends(CancellationToken cancellationToken)
		{
			_logger.LogInformation("Getting all friends");

			// SelectMany flattens the yielded sections, and ToArray emits them as one array when
			// the request completes. A failed request reaches subscribers as OnError, and a
			// successful response with no data emits an empty array.
			return _graphQlApi.Value.GetAllPersons(cancellationToken: cancellationToken)
				.ToObservable()
				.SelectMany(GetFriendsSections)
				.ToArray();
		}

		/// <inheritdoc />
		public IObservable<Friendship> AddFriend(string friendId, CancellationToken cancellationToken)
		{
			_logger.LogInformation("Adding friend for Id {FriendId}", friendId);

			return _graphQlApi.Value.AddFriend(friendId, cancellationToken: cancellationToken).ToObservable();
		}

		/// <inheritdoc />
		public IObservable<IEnumerable<Friend>> SearchFriends(string searchTerm, IObservable<Unit> cancelRequested)
		{
			// FromAsync starts a new search for each subscription and passes a token that is
			// cancelled when that subscription is disposed. When cancelRequested emits, TakeUntil
			// completes the sequence and disposes the search subscription, which cancels the
			// request.
			return Observable.FromAsync(async (token) => await SearchFriendsAsync(searchTerm, token))
				.Select(people => people.Select(SyvaTro.DrivingRangeApp.Mappers.FriendsMapper.RemoteToPresentation))
				.TakeUntil(cancelRequested);
		}

		/// <inheritdoc />
		public IObservable<FriendsStatus> RequestFriendship(string friendshipId, FriendshipRequestType requestType, CancellationToken cancellationToken)
		{
			_logger.LogInformation("Requesting friendship for Id: {FriendshipId}, Request Type: {RequestType}", friendshipId, requestType);

			return _graphQlApi.Value.RequestFriendship(friendshipId, requestType, cancellationToken: cancellationToken).ToObservable();
		}

		/// <inheritdoc />
		public void RefreshFriend(Friend friend)
		{
			_logger.LogInformation("Refreshing friends");
			// OnNext runs synchronously on the caller's thread and notifies every current
			// subscriber before returning.
			_onFriendsRefresh.OnNext(friend);
		}

		/// <inheritdoc />
		public ISubject<Friend> GetRefreshFriendSubject() => _onFriendsRefresh;

		/// <summary>
		/// An iterator: nothing here runs, including logging, until the sequence is enumerated by
		/// SelectMany.
		/// </summary>
		private IEnumerable<FriendsSection> GetFriendsSections(Persons persons)
		{
			_logger.LogInformation("Getting sections for Persons");

			var pending = GetSection(persons.MyFriends.Received, FriendsStatus.PendingRequest);
			if (!pending.Friends.IsNullOrEmpty())
			{
				_logger.LogInformation("Got pending section, with {Count} requests", pending.Friends.Count());
				yield return pending;
			}

			var playedWith = GetPlayedWithSection(persons);
			if (!playedWith.Friends.IsNullOrEmpty())
			{
				_logger.LogInformation("Got played with section, with {Count} played with", playedWith.Friends.Count());
				yield return playedWith;
			}

			var accepted = GetSection(persons.MyFriends.Accepted, FriendsStatus.Accepted);
			if (!accepted.Friends.IsNullOrEmpty())
			{
				_logger.LogInformation("Got accepted section, with {Count} friends", accepted.Friends.Count());
				yield return accepted;
			}
		}

		private static FriendsSection GetPlayedWithSection(Persons persons)
		{
			// People with no FriendshipInfo count as not accepted, because a null status compares
			// unequal to Accepted.
			var recentlyPlayedCount = persons.PlayedWith.Count(people => people.FriendshipInfo?.Status != FriendsStatus.Accepted);

			var players = persons.PlayedWith.Where(people => people.FriendshipInfo?.Status != FriendsStatus.Accepted)
				.OrderByDescending(x => x.FriendshipInfo?.CreatedAt)
				.Select((friend, index) =>
				{
					// With 4 non-accepted players, the first entry gets a disclosure text for 3
					// others and its flag set to true. With only one player, no text is added.
					if (index == 0 && recentlyPlayedCount > 1)
					{
						var disclosureText = Strings.Friends_Others.TranslateFormat(persons.PlayedWith.Length, "count", $"{recentlyPlayedCount - 1}");
						return FriendsMapper.RemoteToPresentation(friend, disclosureText, true);
					}

					return FriendsMapper.RemoteToPresentation(friend);
				}).ToArray();

			return new FriendsSection(FriendsMapper.RemoteToPresentation(FriendsStatus.PlayedWith), players);
		}

		private static FriendsSection GetSection(IEnumerable<Friendship> friendships, FriendsStatus status)
		{
			// Pending requests are shown compactly, with the first entry summarising the rest,
			// while accepted friends are listed plainly.
			var shouldBeCompact = status != FriendsStatus.Accepted;

			var friendshipList = friendships.ToList();

			// Each friendship is shown using its first People entry, so each one needs at least
			// one. The results are sorted by title before the first entry is chosen.
			var friends = friendshipList.Select(friendship => FriendsMapper.RemoteToPresentation(friendship.People[0].Person, friendship))
				.OrderBy(friend => friend.Title)
				.Select((friend, index) => index == 0 & shouldBeCompact
					? UpdateCompactFriendRecord(friend, friendshipList.Count - 1)
					: friend
				);

			return new FriendsSection(FriendsMapper.RemoteToPresentation(status), friends);
		}

		/// <summary>
		/// With othersCount 0 (a single entry), the record is returned unchanged. Otherwise a copy
		/// is made with the count text, and HasOthers is true whenever othersCount is positive.
		/// </summary>
		private static Friend UpdateCompactFriendRecord(Friend friend, int othersCount)
			=> othersCount != 0
				? friend with { DisclosureText = Strings.Friends_Others.TranslateFormat(othersCount, "count", $"{othersCount}"), HasOthers = othersCount > 0 }
				: friend;

		/// <summary>
		/// Returns the task without awaiting it; SearchFriends supplies the token and awaits it
		/// inside FromAsync.
		/// </summary>
		private Task<IEnumerable<People>> SearchFriendsAsync(string searchTerm, CancellationToken cancellationToken)
		{
			_logger.LogInformation("Searching for term \"{SearchTerm}\"", searchTerm);

			return _graphQlApi.Value.SearchFriends(searchTerm, 50, 0, cancellationToken: cancellationToken);
		}
	}
}

/*
 * Keeps the user's friend-related consent settings in memory and sends changes to them to the
 * server through a GraphQL client. The Get and Update methods only read and write private fields.
 * Each Modify method sends one GraphQL mutation and returns its task as an observable. Neither
 * kind calls the other, so to keep the cache in line with a successful mutation, a caller must
 * also call the matching Update method. UpdateConsentsValues replaces the whole cache at once from
 * a server FriendsConsents object, turning its two search flags into one enum value.
 */
using System;
using System.Reactive.Threading.Tasks;
using System.Threading;
using SyvaTro.Api.Range.Gql;
using SyvaTro.Api.Range.Gql.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Repositories
{
	public class FriendsConsentsRepository: IFriendsConsentsRepository
	{
		/// <summary>
		/// Built on first access to Value, so constructing the repository never creates a GraphQL
		/// client, and the Get and Update methods never create one.
		/// </summary>
		private readonly Lazy<IGraphQLApi> _graphQlApi;

		/// <summary>
		/// Until UpdateConsentsValues or UpdateProfileSearchConsent runs, this holds the enum's
		/// default value and each boolean below holds false.
		/// </summary>
		private AllowProfileSearch _searchConsent;
		private bool _showFullNameFriends;
		private bool _showFullNameTournaments;
		private bool _showEmail;
		private bool _showPicture;
		private bool _sharePlayedRounds;

		public FriendsConsentsRepository(IProfileService profileService, ISettingsService settingsService, GraphQLApiFactory.Create graphQlApiFactory)
		{
			// The factory gets delegates rather than values, so the login and the endpoint are
			// read only when the factory or client calls them. The endpoint is the base
			// AbsoluteUri with "graphql" appended directly: an AbsoluteUri ending in "/api/" gives
			// "/api/graphql". No slash is added, so a base without a trailing slash yields a
			// malformed path.
			_graphQlApi = new Lazy<IGraphQLApi>(() => graphQlApiFactory(
					() => profileService.CloudApi.Login,
					() => $"{settingsService.CloudAPIBaseUrl.AbsoluteUri}graphql")
			);
		}

		/// <inheritdoc />
		public bool GetShowFullNameFriendsConsent() => _showFullNameFriends;

		/// <inheritdoc />
		public bool GetShowFullNameTournamentsConsent() => _showFullNameTournaments;

		/// <inheritdoc />
		public bool GetShowEmailConsent() => _showEmail;

		/// <inheritdoc />
		public bool GetShowPictureConsent() => _showPicture;

		/// <inheritdoc />
		public bool GetSharePlayedRoundsConsent() => _sharePlayedRounds;

		/// <inheritdoc />
		public AllowProfileSearch GetProfileSearchConsent() => _searchConsent;

		/// <inheritdoc />
		public void UpdateShowFullNameFriendsConsent(bool showName) => _showFullNameFriends = showName;

		/// <inheritdoc />
		public void UpdateShowFullNameTournamentsConsent(bool showName) => _showFullNameTournaments = showName;

		/// <inheritdoc />
		public void UpdateShowEmailConsent(bool showEmail) => _showEmail = showEmail;

		/// <inheritdoc />
		public void UpdateShowPictureConsent(bool showPicture) => _showPicture = showPicture;

		/// <inheritdoc />
		public void UpdateSharePlayedRoundsConsent(bool sharePlayedRounds) => _sharePlayedRounds = sharePlayedRounds;

		/// <inheritdoc />
		public void UpdateProfileSearchConsent(AllowProfileSearch searchConsent) => _searchConsent = searchConsent;

		/// <inheritdoc />
		public void UpdateConsentsValues(FriendsConsents consents)
		{
			// Overwrites every cached consent from the server values; the Update methods above
			// only touch the cache and do not call the server.
			_showEmail = consents.ShowEmail;
			_showPicture = consents.ShowPicture;
			_showFullNameFriends = consents.ShowFullNameForFriends;
			_showFullNameTournaments = consents.ShowFullNameForTournaments;
			_sharePlayedRounds = consents.SharePlayedRounds;
			// Unlike the other fields, search consent is not copied directly; it is derived from
			// two separate server flags.
			_searchConsent = GetSearchConsent(consents);
		}

		/// <inheritdoc />
		public IObservable<bool> ModifyShowFullNameFriendsConsent(bool showName, CancellationToken cancellationToken)
			=> _graphQlApi.Value.ModifyFriendsShowFullNameFriendsConsent(showName, cancellationToken: cancellationToken).ToObservable();

		/// <inheritdoc />
		public IObservable<bool> ModifyShowFullNameTournamentsConsent(bool showName, CancellationToken cancellationToken)
			=> _graphQlApi.Value.ModifyFriendsShowFullNameTournamentsConsent(showName, cancellationToken: cancellationToken).ToObservable();

		/// <inheritdoc />
		public IObservable<bool> ModifyShowPictureConsent(bool showPicture, CancellationToken cancellationToken)
			=> _graphQlApi.Value.ModifyFriendsShowPictureConsent(showPicture, cancellationToken: cancellationToken).ToObservable();

		/// <inheritdoc />
		public IObservable<bool> ModifyShowEmailConsent(bool showEmail, CancellationToken cancellationToken)
			=> _graphQlApi.Value.ModifyFriendsShowEmailConsent(showEmail, cancellationToken: cancellationToken).ToObservable();

		/// <inheritdoc />
		public IObservable<bool> ModifySharePlayedRoundsConsent(bool sharePlayedRounds, CancellationToken cancellationToken)
			=> _graphQlApi.Value.ModifyFriendsSharePlayedRoundsConsent(sharePlayedRounds, cancellationToken: cancellationToken).ToObservable();

		/// <inheritdoc />
		public IObservable<AllowSearchConsents> ModifySearchConsent(AllowProfileSearch searchConsent, CancellationToken cancellationToken)
			=> _graphQlApi.Value.AllowFriendsSearchForType(searchConsent, cancellationToken: cancellationToken).ToObservable();

		/// <summary>
		/// Picks the most restrictive flag that is set. SearchNobody wins over SearchPlayed, so if
		/// both are true the result is Nobody. Only SearchPlayed true gives Played, and both false
		/// gives Anyone.
		/// </summary>
		private static AllowProfileSearch GetSearchConsent(FriendsConsents consents)
		{
			if (consents.SearchNobody)
			{
				return AllowProfileSearch.Nobody;
			}

			if (consents.SearchPlayed)
			{
				return AllowProfileSearch.Played;
			}

			return AllowProfileSearch.Anyone;
		}
	}
}

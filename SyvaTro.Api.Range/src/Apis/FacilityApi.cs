/*
 * Wraps the facility endpoints. Only the user lookup starts from an ApiInfo link; every other call
 * follows a named link carried by the Facility or Installation object passed in, so those objects
 * need to hold links under the names used here. Each call runs under the current login from
 * LoginApi. Updating an installation chains two calls: it lists the facility's installations,
 * picks the matching one and then follows that installation's own edit link.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range.Apis
{
	internal class FacilityApi : ApiBase, IFacilityApi
	{
		/// <summary>
		/// Used only for the user_facilities link; the other methods take their links from the
		/// objects passed to them.
		/// </summary>
		private readonly ApiInfo _apiInfo;

		public FacilityApi(ILoginApi loginApi, ApiInfo apiInfo) : base(loginApi)
		{
			_apiInfo= apiInfo;
		}

		public Task<FacilityResponse> GetUserFacilitiesAsync(string userId, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			var link = _apiInfo.Links["user_facilities"].TemplateWithParameters(new () { { "userId", userId } });
			return link.PerformAsync<FacilityResponse>(LoginApi.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}
		
		public Task<Facility> GetFacilityAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			// Follows the facility's own get_facility link, so the argument mainly needs to carry
			// its links rather than full data.
			return facility.Links["get_facility"].PerformAsync<Facility>(LoginApi.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}

		public Task<List<Installation>> GetFacilityInstallationsAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			// Unlike the other calls, this goes through GetAllItemsAsync and yields a plain List
			// of Installation instead of a response wrapper.
			return facility.Links["get_installations"].GetAllItemsAsync<Installation>(LoginApi.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}

		public Task<FacilityModel> GetFacilitySimulatorBaysAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			return facility.Links["get_bays"].PerformAsync<FacilityModel>(LoginApi.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}

		public async Task<Installation> CreateFacilityInstallationAsync(Facility facility, string name, string type, string installationId, CancellationToken cancellationToken = default,
			string apiVersion = "1.0")
		{
			// Body properties are FacilityId, taken from the passed facility, plus the given name,
			// type and installationId.
			var installation = new { FacilityId = facility.Id, Name = name, Type = type, InstallationId = installationId };
			return await facility.Links["create_installation"].PerformAsync<Installation>(LoginApi.Login, installation, cancellationToken, apiVersion).ConfigureAwait(false);
		}

		public async Task<Installation> UpdateFacilityInstallationAsync(Facility facility, SimulatorInstallation simInstallation, CancellationToken cancellationToken = default,
			string apiVersion = "1.0")
		{
			// Get the installation, which has a link to update
			var installations = await GetFacilityInstallationsAsync(facility, cancellationToken).ConfigureAwait(false);
			// Each listed installation's InstallationRef.Id is compared with the simulator
			// installation's Id, and the first match wins.
			var installation = installations.FirstOrDefault(x => x.InstallationRef.Id == simInstallation.Id);
			if (installation == null)
			{
				// No listed installation matches, so there is no edit link to follow.
				throw new System.InvalidOperationException("Installation not found");
			}

			// Only name, description, type and serial can be updated through this operation
			var updatedInstallation = new { simInstallation.Name, simInstallation.Description, Type = "sim.bays", simInstallation.SerialNumber };
			// The edit link comes from the matched installation, not from the facility, and the
			// type sent is always "sim.bays", whatever simInstallation holds.
			return await installation.Links["edit"].PerformAsync<Installation>(LoginApi.Login, updatedInstallation, cancellationToken, apiVersion).ConfigureAwait(false);
		}

		/// <summary>
		/// Obsolete forwarder that passes all its arguments unchanged to GetTournamentFeedAsync.
		/// </summary>
		[System.Obsolete("Use GetTournamentFeedAsync instead")]
		public Task<TournamentsResponse> GetTournamnetFeedAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			return GetTournamentFeedAsync(facility, cancellationToken, apiVersion);
		}

		public Task<TournamentsResponse> GetTournamentFeedAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			return facility.Links["get_tournaments"]
				.PerformAsync<TournamentsResponse>(LoginApi.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}

		public Task<SubscribeResponse> SubscribeSignalR(string connectionId, Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			// The SignalR connection id is sent under the property name PhoneUniqueIdentifier.
			return facility.Links["signalr_subscribe"]
				.PerformAsync<SubscribeResponse>(LoginApi.Login, new { PhoneUniqueIdentifier = connectionId }, cancellationToken, apiVersion);
		}

		public Task<SubscribeResponse> UnsubscribeSignalR(string connectionId, Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			// Same body shape as SubscribeSignalR, sent through the facility's unsubscribe link
			// instead.
			return facility.Links["signalr_unsubscribe"]
				.PerformAsync<SubscribeResponse>(LoginApi.Login, new { PhoneUniqueIdentifier = connectionId },
					cancellationToken, apiVersion);
		}

		public Task<ConnectionResponse> SignalRConnections(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			// Only the facility's signalr_connections link is followed; no body is sent.
			return facility.Links["signalr_connections"]
				.PerformAsync<ConnectionResponse>(LoginApi.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}
	}
}

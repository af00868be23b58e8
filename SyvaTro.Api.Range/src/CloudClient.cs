using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.Api.Range.Abstractions.Models.License;
using SyvaTro.Api.Range.Apis;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range
{
	/// <inheritdoc cref="ICloudClient" />
	public class CloudClient : BaseClient, ICloudClient
	{
		/// <summary>
		/// Set once by Dispose and never cleared; every public call checks it through
		/// CheckIfDisposed.
		/// </summary>
		private bool _isDisposed;

		/// <inheritdoc />
		public event EventHandler Initialized;

		/// <summary>
		/// Private; the facility calls on this class forward to it, so it is null, and those calls
		/// throw, until InitializeAsync has run.
		/// </summary>
		private IFacilityApi FacilityApi { get; set; }

		/// <inheritdoc />
		public IEquipmentApi EquipmentApi { get; private set; }

		/// <inheritdoc />
		public ILeaderboardApi LeaderboardApi { get; private set; }

		/// <inheritdoc />
		public ICloudActivityApi ActivityApi { get; private set; }

		/// <inheritdoc />
		public IPinApi PinApi { get; private set; }

		/// <inheritdoc />
		public IFacilityPartnerApi FacilityPartnerApi { get; private set; }

		/// <inheritdoc />
		public ISignalRApi SignalRApi { get; private set; }

		/// <inheritdoc />
		public IHandicapApi HandicapApi { get; private set; }

		/// <inheritdoc />
		public ICourseMetadataApi CourseMetadataApi { get; private set; }

		/// <inheritdoc />
		public ICloudBookingApi BookingApi { get; private set; }

		/// <inheritdoc />
		public CloudClient(ILoggerFactory loggerFactory, ILogin login, string baseUrl) : base(loggerFactory.CreateLogger<CloudClient>(), login, baseUrl)
		{
		}


		/// <inheritdoc />
		public async Task<List<CloudSite>> GetSitesAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			// ApiInfo must have been loaded by InitializeAsync; a missing "sites" key throws
			// KeyNotFoundException.
			var link = ApiInfo.Links["sites"];

			var retval = await link.PerformAsync<PaginatedResponse<CloudSite>>(Login, null, cancellationToken, apiVersion).ConfigureAwait(false);

			// A null response body yields null, not an empty list.
			return retval?.Items;
		}

		/// <inheritdoc />
		public Task<CloudSite> GetSiteAsync(string siteId, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			var baseLink = ApiInfo.Links["sites"];

			// A new Link is built so the shared entry in ApiInfo.Links is never changed; the id is
			// appended as is, e.g. "…/sites" + "/" + "42".
			var link = new Link
			{
				Method = baseLink.Method,
				Href = baseLink.Href + @"/" + siteId
			};

			return link.PerformAsync<CloudSite>(Login, null, cancellationToken, apiVersion);
		}

		/// <summary>
		/// Creates a backup of the site.
		/// </summary>
		public Task<JObject> CreateBackup(JToken content, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			var link = ApiInfo.Links["create_backup"];

			// The content token is sent as the request body and the reply comes back as a raw
			// JObject with no typed model.
			return link.PerformJObjectAsync(Login, content, cancellationToken, apiVersion);
		}

		/// <summary>
		/// Returns the account stats of the user.
		/// </summary>
		/// <param name="cancellationToken">Token to allow cancelling of the operation.</param>
		/// <param name="apiVersion">The api version to get.</param>
		/// <returns></returns>
		public Task<AccountStats> GetAccountStatsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			var link = ApiInfo.Links["my_stats"];

			// The api version is explicitly set to null to simplify the API.
			// NO mather what version of the client is selected, this  function always uses the latest.
			return link.PerformAsync<AccountStats>(Login, null, cancellationToken, null);
		}

		/// <summary>
		/// Returns the system version information for the local SyvaTro Cloud API.
		/// </summary>
		/// <param name="cancellationToken">Token to allow cancelling of the operation.</param>
		/// <param name="apiVersion">The api version to get.</param>
		public Task<SystemVersion> GetSystemVersionAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			var link = ApiInfo.Links["system_version"];

			// The api version is explicitly set to null to simplify the API.
			// NO mather what version of the client is selected, this  function always uses the latest.
			return link.PerformAsync<SystemVersion>(null, null, cancellationToken, null);
		}

		/// <summary>
		/// Returns the the paginated reports for the logged in user.
		/// </summary>
		/// <param name="pageSize">Allows you to set the size of the page.</param>
		/// <param name="page">The page number you wish to view.</param>
		/// <param name="unitSystem">Lets you set the display system in imperial for showing views in matricc system</param>
		/// <param name="dateFrom">Fetches data from a specific start date</param>
		/// <param name="dateTo">Fetches data to a specific end date</param>
		/// <param name="cancellationToken">Token to allow cancelling of the operation.</param>
		/// <param name="apiVersion">The api version to get.</param>
		public async Task<PaginatedResponse<Report>> GetReportsAsync(
			int pageSize = 25, int page = 1, UnitSystem unitSystem = UnitSystem.Metric, DateTimeOffset? dateFrom = null, DateTimeOffset? dateTo = null,
			CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			var link = ApiInfo.Links["my_reports"];

			// The defaults give a query of pageSize=25&page=1 plus the metric abbreviation; page
			// counting starts at 1.
			var parameters = new Dictionary<string, string>()
			{
				["pageSize"] = pageSize.ToString(),
				["page"] = page.ToString(),
				["unitSystem"] = unitSystem.GetAbbreviation()
			};

			if (dateFrom.HasValue)
				parameters["dateFrom"] = dateFrom.Value.ToString("yyyy-MM-dd");

			if (dateTo.HasValue)
				parameters["dateTo"] = dateTo.Value.ToString("yyyy-MM-dd");

			// The result is assigned back to link, which suggests the call returns a new Link
			// rather than changing the shared one.
			link = link.AddOrUpdateQueryParameters(parameters);

			var retval = await link.PerformAsync<PaginatedResponse<Report>>(Login, null, cancellationToken, apiVersion).ConfigureAwait(false);

			return retval;
		}


		/// <summary>
		/// Returns the radar licenses assigned to the specified radar.
		/// </summary>
		/// <param name="entityId">The device whose licenses wants to be retrieved</param>
		/// <param name="cancellationToken">Token to allow cancelling of the operation.</param>
		/// <param name="apiVersion">The api version to get.</param>
		public Task<LicenseResponse> GetRadarLicensesAsync(string entityId, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			// Fills the "radarId" template variable; the link key is "licenses".
			var link = ApiInfo.Links["licenses"].TemplateWithParameters(new Dictionary<string, string>() { ["radarId"] = entityId });

			return link.PerformAsync<LicenseResponse>(Login, null, cancellationToken, apiVersion);
		}

		/// <inheritdoc />
		public Task<FacilityResponse> GetUserFacilitiesAsync(string userId, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			// Throws NullReferenceException if InitializeAsync has not run, since FacilityApi is
			// assigned only there.
			return FacilityApi.GetUserFacilitiesAsync(userId, cancellationToken, apiVersion);
		}

		/// <inheritdoc />
		public Task<List<Installation>> GetFacilityInstallationsAsync(Facility facility, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			// apiVersion is accepted but not passed on, so the facility API's own default version
			// is used.
			return FacilityApi.GetFacilityInstallationsAsync(facility, cancellationToken);
		}

		/// <inheritdoc />
		public Task<FacilityModel> GetFacilitySimulatorInstallationsAsync(Facility facility, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			// Forwards to the simulator-bay call; apiVersion is not passed on here either.
			return FacilityApi.GetFacilitySimulatorBaysAsync(facility, cancellationToken);
		}

		/// <inheritdoc />
		public Task<Installation> CreateFacilityInstallationAsync(Facility facility, string name, string type, string installationId, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			return FacilityApi.CreateFacilityInstallationAsync(facility, name, type, installationId, cancellationToken, apiVersion);
		}

		/// <inheritdoc />
		public Task<Installation> UpdateFacilityInstallationAsync(Facility facility, SimulatorInstallation simInstallation, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			// apiVersion is not passed on, as in the other installation reads.
			return FacilityApi.UpdateFacilityInstallationAsync(facility, simInstallation, cancellationToken);
		}

		/// <inheritdoc />
		public Task<AdvertisementResponse> GetAdvertisementFeedAsync(Facility facility, string courseIdentifier, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			// facility must not be null; its Id and the course identifier fill the template
			// variables.
			var link = ApiInfo.Links["get_advertisement"].TemplateWithParameters(new Dictionary<string, string>()
			{
				["facilityId"] = facility.Id,
				["courseIdentifier"] = courseIdentifier
			});

			return link.PerformAsync<AdvertisementResponse>(Login, null, cancellationToken, apiVersion);
		}

		/// <summary>
		/// Get upcoming tournaments for the specified facility
		/// </summary>
		/// <param name="facility">The facility whose tournaments you wish to get.</param>
		/// <param name="cancellationToken">Token to allow cancelling of the operation.</param>
		/// <param name="apiVersion">The api version to get.</param>
		[Obsolete]
		public Task<TournamentsResponse> GetTournamentsFeedAsync(Facility facility, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			// Kept only for existing callers; it forwards with the given apiVersion.
			return FacilityApi.GetTournamnetFeedAsync(facility, cancellationToken, apiVersion);
		}

		/// <summary>
		/// Subscribe or renews a subscription for an array of installationIds. The subscription is valid for a period of time. After the subscription attribute 
		/// has been expired, the user connection will be dismantled from the corresponding groups and the browser needs to call the subscribe function 
		/// again to start receiving new messages.
		/// </summary>
		/// <param name="connectionId"></param>
		/// <param name="facility"></param>
		/// <param name="cancellationToken">Token to allow cancelling of the operation.</param>
		/// <param name="apiVersion">The api version to get.</param>
		public Task<SubscribeResponse> SubscribeSignalR(string connectionId, Facility facility, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			return FacilityApi.SubscribeSignalR(connectionId, facility, cancellationToken, apiVersion);
		}

		/// <summary>
		/// Unsubscribes a connection from the given facility.
		/// </summary>
		/// <param name="connectionId"></param>
		/// <param name="facility"></param>
		/// <param name="cancellationToken">Token to allow cancelling of the operation.</param>
		/// <param name="apiVersion">The api version to get.</param>
		public Task<SubscribeResponse> UnsubscribeSignalR(string connectionId, Facility facility, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			return FacilityApi.UnsubscribeSignalR(connectionId, facility, cancellationToken, apiVersion);
		}

		/// <summary>
		/// Gets connection information about a facility and if signalR and mobile clients are connected to the facility.
		/// </summary>
		/// <param name="facility"></param>
		/// <param name="cancellationToken">Token to allow cancelling of the operation.</param>
		/// <param name="apiVersion">The api version to get.</param>
		public Task<ConnectionResponse> SignalRConnections(Facility facility, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			return FacilityApi.SignalRConnections(facility, cancellationToken, apiVersion);
		}


		/// <summary>
		/// Returns custom application configuration for the specified output source.
		/// </summary>
		/// <param name="applicationId">The specific application the configuration belongs to. Either a partner name or facilityId.</param>
		/// <param name="cancellationToken">Token to allow cancelling of the operation.</param>
		/// <param name="apiVersion">The api version to get.</param>
		public Task<AppConfiguration> GetAppConfigurationAsync(string applicationId, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
		{
			CheckIfDisposed();

			var link = ApiInfo.Links["appconfiguration"].TemplateWithParameters(new Dictionary<string, string>
			{
				["applicationId"] = applicationId
			});

			// Sent without Login, so the configuration is fetched anonymously.
			return link.PerformAsync<AppConfiguration>(null, null, cancellationToken, apiVersion);
		}

		/// <inheritdoc cref="BaseClient" />
		public override async Task InitializeAsync(CancellationToken cancellationToken = default(CancellationToken),
			string apiVersion = "1.0")
		{
			// A disposed client cannot be initialized again, because _isDisposed is never reset.
			CheckIfDisposed();

			await base.InitializeAsync(cancellationToken, apiVersion).ConfigureAwait(false);

			// Every sub-API is built from the ApiInfo just fetched; calling InitializeAsync again
			// replaces all of them.
			FacilityApi = new FacilityApi(this, ApiInfo);
			ActivityApi = new CloudActivityApi(this, ApiInfo);
			EquipmentApi = new EquipmentApi(this, ApiInfo);
			PinApi = new PinApi(this, ApiInfo);
			LeaderboardApi = new LeaderboardApi(this, ApiInfo);
			FacilityPartnerApi = new FacilityPartnerApi(this, ApiInfo);
			SignalRApi = new SignalRApi(this, ApiInfo);
			HandicapApi = new HandicapApi(this, ApiInfo);
			CourseMetadataApi = new CourseMetadataApi(this, ApiInfo);
			// Unlike the others, this one gets only the client, not ApiInfo.
			BookingApi = new CloudBookingApi(this);

			// Raised only after all sub-APIs are assigned.
			Initialized?.Invoke(this, EventArgs.Empty);
		}

		/// <inheritdoc />
		protected override void Dispose(bool isDisposing)
		{
			// Makes repeated Dispose calls, and a later finalizer, do nothing.
			if (_isDisposed) return;

			if (isDisposing)
			{
				// ActivityApi is the only sub-API disposed here, and only on the explicit Dispose
				// path, not from the finalizer.
				ActivityApi?.Dispose();
			}

			FacilityApi = null;
			EquipmentApi = null;
			ActivityApi = null;
			PinApi = null;
			LeaderboardApi = null;
			FacilityPartnerApi = null;
			SignalRApi = null;
			HandicapApi = null;
			CourseMetadataApi = null;
			BookingApi = null;

			_isDisposed = true;

			// Runs last so the base class clears ApiInfo after the sub-APIs are released.
			base.Dispose(isDisposing);
		}

		private void CheckIfDisposed()
		{
			if (!_isDisposed) return;

			throw new ObjectDisposedException(nameof(CloudClient));
		}
	}

}

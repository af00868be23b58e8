/*
 * Main cloud client contract. Beyond the base client, it exposes eight sub-API properties:
 * activity, Pin, equipment, leaderboard, facility partner, SignalR, handicap and course metadata.
 * It also offers direct calls for sites, account stats, system version, reports, radar licenses,
 * user facilities and their installations, advertisement and tournament feeds, SignalR
 * subscriptions and app configuration. It raises Initialized and exposes ApiInfo alongside the
 * inherited InitializeAsync and GetApiInfoAsync. Every method accepts a CancellationToken and an
 * apiVersion that defaults to "1.0".
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.Api.Range.Abstractions.Models.License;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ICloudClient : IBaseClient, ILoginApi
    {
        event EventHandler Initialized;
        ApiInfo ApiInfo { get; }
        ICloudActivityApi ActivityApi { get; }
        IPinApi PinApi { get; }
        IEquipmentApi EquipmentApi { get; }
        ILeaderboardApi LeaderboardApi { get; }
        IFacilityPartnerApi FacilityPartnerApi { get; }
        ISignalRApi SignalRApi { get; }
        IHandicapApi HandicapApi { get; }
        ICourseMetadataApi CourseMetadataApi { get; }
        Task<List<CloudSite>> GetSitesAsync(
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
        Task<CloudSite> GetSiteAsync(
            string siteId,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
        Task<AccountStats> GetAccountStatsAsync(
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
        Task<SystemVersion> GetSystemVersionAsync(
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
        /// <summary>
        /// Reports default to page 1 with a page size of 25 and to UnitSystem.European; dateFrom
        /// and dateTo are nullable and default to null.
        /// </summary>
        Task<PaginatedResponse<Report>> GetReportsAsync(
            int pageSize = 25,
            int page = 1,
            UnitSystem unitSystem = UnitSystem.European,
            DateTimeOffset? dateFrom = null,
            DateTimeOffset? dateTo = null,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
        Task<LicenseResponse> GetRadarLicensesAsync(string entityId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<FacilityResponse> GetUserFacilitiesAsync(string userId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// All the installation methods take a Facility; CreateFacilityInstallationAsync also needs
        /// a name, type and installation id, and UpdateFacilityInstallationAsync takes a
        /// SimulatorInstallation but returns a plain Installation.
        /// </summary>
        Task<List<Installation>> GetFacilityInstallationsAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<Installation> CreateFacilityInstallationAsync(Facility facility, string name, string type, string installationId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<FacilityModel> GetFacilitySimulatorInstallationsAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<Installation> UpdateFacilityInstallationAsync(Facility facility, SimulatorInstallation simInstallation, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<AdvertisementResponse> GetAdvertisementFeedAsync(Facility facility, string courseIdentifier, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<TournamentsResponse> GetTournamentsFeedAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// SubscribeSignalR and UnsubscribeSignalR share one signature, a connection id plus a
        /// Facility returning a SubscribeResponse, so swapping the two calls still compiles.
        /// </summary>
        Task<SubscribeResponse> SubscribeSignalR(string connectionId, Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<SubscribeResponse> UnsubscribeSignalR(string connectionId, Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<ConnectionResponse> SignalRConnections(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<AppConfiguration> GetAppConfigurationAsync(string applicationId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}

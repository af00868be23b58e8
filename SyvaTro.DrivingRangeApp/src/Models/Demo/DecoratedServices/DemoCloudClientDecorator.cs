/*
 * Wraps a real CloudClient, which it builds itself, and checks the shared demo switch on each
 * call. When demo mode is on, configuration, API info, account stats, reports and single-site
 * lookups return empty or default values or values from the demo service, without reaching the
 * network. The activity, leaderboard and facility partner APIs are then swapped for demo
 * implementations that are created on first use. The login and the cached demo APIs are kept in
 * fields and cleared when demo mode is switched off. Pin, equipment, SignalR, handicap and course
 * metadata calls, the site list, facility calls and BaseUrl always go to the wrapped client.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.Api.Range.Abstractions.Models.License;
using SyvaTro.DrivingRangeApp.Models.Demo.Api;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Demo.DecoratedServices
{
    using Facility = SyvaTro.Api.Range.Abstractions.Models.Facility.Facility;

    public partial class DemoCloudClientDecorator : ICloudClient
    {
        /// <summary>
        /// The real client, created in the constructor from the same logger factory, login and URL,
        /// and used whenever demo mode is off.
        /// </summary>
        private readonly CloudClient _decoratedService;
        private readonly IDemoService _demoService;
        /// <summary>
        /// Cached demo sub-APIs and the demo login stay null until first used in demo mode, and
        /// Reset sets them back to null.
        /// </summary>
        private ILeaderboardApi? _leaderboardApi;
        private IFacilityPartnerApi? _facilityPartnerApi;
        /// <summary>
        /// Stores the login assigned while demo mode is on, apart from the wrapped client's login,
        /// so a demo sign-in never overwrites the real one.
        /// </summary>
        private ILogin? _login;
        private ICloudActivityApi? _activityApi;

        public DemoCloudClientDecorator(ILoggerFactory loggerFactory, ILogin login, string baseUrl)
        {
            _decoratedService = new CloudClient(loggerFactory, login, baseUrl);
            // Resolved from the MvvmCross container at construction, so IDemoService must be
            // registered before this decorator is created.
            _demoService = MvvmCross.Mvx.IoCProvider.Resolve<IDemoService>();
            _demoService.EnabledChanged += DemoServiceOnEnabledChanged;
            Reset();
        }

        /// <summary>
        /// Dropping the cached instances makes the next demo-mode access build fresh ones through
        /// the ??= in each getter.
        /// </summary>
        private void Reset()
        {
            _login = null;
            _activityApi = null;
            _leaderboardApi = null;
            _facilityPartnerApi = null;
        }

        /// <summary>
        /// Only the switch to off clears state, so demo objects never outlive the demo session that
        /// created them.
        /// </summary>
        private void DemoServiceOnEnabledChanged(object sender, bool enabled)
        {
            if (enabled) return;
            Reset();
        }

        public ILogin Login
        {
            // In demo mode this returns the stored demo login, which is null until something
            // assigns Login while demo mode is on.
            get => _demoService.Enabled ? _login : _decoratedService.Login;
            set
            {
                if (_demoService.Enabled) _login = value;
                else _decoratedService.Login = value;
            }
        }

        public ICloudActivityApi ActivityApi
        {
            get
            {
                // ??= creates the demo activity API on the first demo-mode access and reuses it
                // until Reset clears the field.
                if (_demoService.Enabled) return _activityApi ??= new DemoCloudActivityApi();
                return _decoratedService.ActivityApi;
            }
        }


        public IPinApi PinApi => _decoratedService.PinApi;
        public IEquipmentApi EquipmentApi => _decoratedService.EquipmentApi;

        public ILeaderboardApi LeaderboardApi
        {
            get
            {
                // Unlike the other demo APIs, the demo leaderboard is given the demo service, so
                // it can read demo data from it.
                if (_demoService.Enabled)
                    return _leaderboardApi ??= new DemoLeaderboardApi(_demoService);
                return _decoratedService.LeaderboardApi;
            }
        }

        public IFacilityPartnerApi FacilityPartnerApi
        {
            get
            {
                if (_demoService.Enabled)
                    return _facilityPartnerApi ??= new DemoFacilityPartnerApi();
                return _decoratedService.FacilityPartnerApi;
            }
        }

        public ISignalRApi SignalRApi => _decoratedService.SignalRApi;
        public IHandicapApi HandicapApi => _decoratedService.HandicapApi;
        public ICourseMetadataApi CourseMetadataApi => _decoratedService.CourseMetadataApi;

        /// <summary>
        /// Demo mode returns a default-constructed configuration right away, so no application id
        /// lookup happens.
        /// </summary>
        public Task<AppConfiguration> GetAppConfigurationAsync(string applicationId, CancellationToken cancellationToken = new(), string apiVersion = "1.0")
        {
            if (!_demoService.Enabled) return _decoratedService.GetAppConfigurationAsync(applicationId, cancellationToken);
            return Task.FromResult(new AppConfiguration());
        }

        /// <summary>
        /// A new empty ApiInfo is built on every read in demo mode, so callers do not share one
        /// instance.
        /// </summary>
        public ApiInfo ApiInfo => _demoService!.Enabled? new ApiInfo() : _decoratedService.ApiInfo;

        public Task InitializeAsync(CancellationToken cancellationToken = new(), string apiVersion = "1.0")
        {
            if (!_demoService.Enabled) return _decoratedService.InitializeAsync(cancellationToken, apiVersion);
            return Task.CompletedTask;
        }

        public Task<ApiInfo> GetApiInfoAsync(Uri siteUrl, CancellationToken cancellationToken = new(), string apiVersion = "1.0")
        {
            if (_demoService.Enabled)
            {
                // The links dictionary is created empty, not left null, so code that reads Links
                // finds no entries instead of a missing collection.
                return Task.FromResult(new ApiInfo
                {
                    Links = new LinksDictionary<string, Link>()
                });
            }
            return _decoratedService.GetApiInfoAsync(siteUrl, cancellationToken, apiVersion);
        }

        /// <summary>
        /// Returns the base address of the wrapped client, built from the baseUrl passed in.
        /// </summary>
        public Uri BaseUrl => _decoratedService.BaseUrl;

        public Task<AccountStats> GetAccountStatsAsync(CancellationToken cancellationToken = new(), string apiVersion = "1.0")
        {
            if (!_demoService.Enabled) return _decoratedService.GetAccountStatsAsync(cancellationToken, apiVersion);
            return Task.FromResult(new AccountStats());
        }

        public Task<SystemVersion> GetSystemVersionAsync(CancellationToken cancellationToken = new(), string apiVersion = "1.0")
        {
            if (!_demoService.Enabled) return _decoratedService.GetSystemVersionAsync(cancellationToken, apiVersion);
            // Demo mode reports whatever version the demo service currently holds.
            return Task.FromResult(_demoService.SystemVersion);
        }

        public Task<PaginatedResponse<Report>> GetReportsAsync(int pageSize = 25, int page = 1, UnitSystem unitSystem = UnitSystem.Metric,
            DateTimeOffset? dateFrom = null, DateTimeOffset? dateTo = null, CancellationToken cancellationToken = new(), string apiVersion = "1.0")
        {
            if (_demoService.Enabled)
            {
                // An empty Items list with the other paging fields at their defaults stands for
                // "no reports", whatever page or date range is asked for.
                return Task.FromResult(new PaginatedResponse<Report>
                {
                    Items = new()
                });
            }
            return _decoratedService.GetReportsAsync(pageSize, page, unitSystem, dateFrom, dateTo, cancellationToken, apiVersion);
        }

        /// <summary>
        /// Handlers attach straight to the wrapped client. In demo mode InitializeAsync never
        /// reaches that client, so calling it then does not lead to this event from that path.
        /// </summary>
        public event EventHandler? Initialized
        {
            add { _decoratedService.Initialized += value; }
            remove { _decoratedService.Initialized -= value; }
        }

        public Task<CloudSite?> GetSiteAsync(string siteId, CancellationToken cancellationToken = new(), string apiVersion = "1.0")
        {
            // Demo mode has no cloud sites, so any site id resolves to null and callers must
            // handle a missing site.
            if (!_demoService.Enabled) return _decoratedService.GetSiteAsync(siteId, cancellationToken, apiVersion);
            return Task.FromResult<CloudSite?>(null);
        }

        /// <summary>
        /// The site list and the facility, advertisement, tournament and SignalR calls have no
        /// demo variant and always reach the real service.
        /// </summary>
        public Task<List<CloudSite>> GetSitesAsync(CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.GetSitesAsync(cancellationToken, apiVersion);
        public Task<LicenseResponse> GetRadarLicensesAsync(string entityId, CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.GetRadarLicensesAsync(entityId, cancellationToken, apiVersion);
        public Task<FacilityResponse> GetUserFacilitiesAsync(string userId, CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.GetUserFacilitiesAsync(userId, cancellationToken, apiVersion);
        public Task<List<Installation>> GetFacilityInstallationsAsync(Facility facility, CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.GetFacilityInstallationsAsync(facility, cancellationToken, apiVersion);
        public Task<Installation> CreateFacilityInstallationAsync(Facility facility, string name, string type, string installationId, CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.CreateFacilityInstallationAsync(facility, name, type, installationId, cancellationToken, apiVersion);
        public Task<FacilityModel> GetFacilitySimulatorInstallationsAsync(Facility facility, CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.GetFacilitySimulatorInstallationsAsync(facility, cancellationToken, apiVersion);
        public Task<Installation> UpdateFacilityInstallationAsync(Facility facility, SimulatorInstallation simInstallation, CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.UpdateFacilityInstallationAsync(facility, simInstallation, cancellationToken, apiVersion);
        public Task<AdvertisementResponse> GetAdvertisementFeedAsync(Facility facility, string courseIdentifier, CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.GetAdvertisementFeedAsync(facility, courseIdentifier, cancellationToken, apiVersion);
        public Task<TournamentsResponse> GetTournamentsFeedAsync(Facility facility, CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.GetTournamentsFeedAsync(facility, cancellationToken, apiVersion);
        public Task<SubscribeResponse> SubscribeSignalR(string connectionId, Facility facility, CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.SubscribeSignalR(connectionId, facility, cancellationToken, apiVersion);
        public Task<SubscribeResponse> UnsubscribeSignalR(string connectionId, Facility facility, CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.UnsubscribeSignalR(connectionId, facility, cancellationToken, apiVersion);
        public Task<ConnectionResponse> SignalRConnections(Facility facility, CancellationToken cancellationToken = new(), string apiVersion = "1.0") => _decoratedService.SignalRConnections(facility, cancellationToken, apiVersion);
    }
}

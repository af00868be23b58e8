/*
 * Declares the contract for working with a range site: connecting, initializing, disconnecting and
 * checking the site server connection. It also exposes site data such as bays, clubs, targets,
 * launch areas and partners. Beyond that, it creates or fetches sessions and temporary tokens,
 * simulates shots, and fetches site info and memberships. Connection state is read through
 * IsConnected, IsConnecting and IsDisconnecting, and progress is reported through the
 * ProgressChanged event.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;
using SyvaTro.Api.Range.Abstractions.Models.Membership;
using Session = SyvaTro.Api.Range.Abstractions.Models.Session.Session;
using SimulateShotRequest = SyvaTro.Api.Range.Abstractions.Models.Simulator.SimulateShotRequest;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface ISiteService
    {
        Site SiteInfo { get; }

        bool IsConnected { get; }

        bool IsConnecting { get; }

        bool IsDisconnecting { get; }

        bool IsInitialized { get; set; }

        bool HasSponsorLogo { get; set; }

        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        IRangeClient RangeClient { get; }

        ICourseService CourseService { get; }

        List<Bay> Bays { get; }

        List<Club> Clubs { get; }

        /// <summary>
        /// Targets is an ImmutableList, so callers cannot change it in place; Bays, Clubs and
        /// LaunchAreas are exposed as List&lt;T&gt; and can be changed.
        /// </summary>
        ImmutableList<Target> Targets { get; }

        List<LaunchArea> LaunchAreas { get; }

        bool HasMultipleLaunchAreas { get; }

        string SiteConfigurationId { get; }

        string RenderServerUrl { get; }

        bool HasPartners { get; }

        /// <summary>
        /// All partners from the api. These are the same as AccountPartners, but is shared on Site for caching.
        /// </summary>
        List<Partner> Partners { get; }

        Task ConnectAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Every parameter is optional: endSession defaults to false, delayDisconnecting to null
        /// and publishEvents to true.
        /// </summary>
        Task DisconnectAsync(bool endSession = false, TimeSpan? delayDisconnecting = default, CancellationToken cancellationToken = default, bool publishEvents = true);

        Task<bool> DisconnectIfSiteChanged(bool alwaysShowWarning, CancellationToken cancellationToken = default);

        Task InitializeAsync(CancellationToken cancellationToken = default);

        Task<bool> FastCheckSiteServerConnection(bool shouldRetry = false, CancellationToken cancellationToken = default);

        Task UpdateBays(CancellationToken cancellationToken = default);

        Task SimulateShot(SimulateShotRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// login is optional and defaults to null, as in GetSessionAsync.
        /// </summary>
        Task<Session> CreateSessionAsync(ClientInfo clientInfo, ILogin login = null, CancellationToken cancellationToken = default);

        Task<Session> GetSessionAsync(ILogin login = null, CancellationToken cancellationToken = default);

        Task<TemporaryToken> CreateTemporaryTokenAsync(string nickName = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// This is the only method here whose cancellation token has no default, so callers must
        /// pass one.
        /// </summary>
        Task SetupTemporaryToken(CancellationToken cancellationToken);

        Task ToggleShotViewer();

        Task<SiteMemberships> GetSiteMembership(CancellationToken cancellationToken = default);

        Task<Site> GetSiteInfo(CancellationToken cancellationToken = default);
    }
}

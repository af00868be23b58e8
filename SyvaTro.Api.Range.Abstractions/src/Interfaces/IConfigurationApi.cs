/*
 * Declares the calls for reading and changing a site's setup: site configurations, bays, radars,
 * targets, launch areas and clubs, plus control of a radar survey. Two families of calls sit side
 * by side. Parameterless reads take an optional cancellation token and an API version that
 * defaults to "1.0". Overloads keyed on a SiteConfiguration take neither. Implementers also
 * inherit IApiBase and IDisposable, so the holder of an instance is the one to dispose it.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IConfigurationApi : IApiBase, IDisposable
    {
        [Obsolete("Only for V1 site server")]
        Task<List<SiteConfiguration>> GetConfigurationsAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");

        Task<SiteConfiguration> GetActiveConfigurationAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");

        Task<List<LaunchArea>> GetLaunchAreasAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");

        Task<List<Target>> GetTargetsAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");

        /// <summary>
        /// Editing and deleting a target take an explicit ILogin and no cancellation token or API
        /// version, unlike the reads around them.
        /// </summary>
        public Task EditTargetAsync(Target target, ILogin login);

        public Task DeleteTargetAsync(Target target, ILogin login);
        /// <summary>
        /// Writing public on an interface member is allowed from C# 8 and has the same effect as
        /// leaving it off.
        /// </summary>
        public Task<List<Radar>> GetRadarsAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");

        public Task<List<Club>> GetClubsAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");

        /// <summary>
        /// These calls return a SiteConfiguration, except DeleteSiteConfigurationAsync, which
        /// returns a bare Task.
        /// </summary>
        Task<SiteConfiguration> RefreshSiteConfigurationAsync(SiteConfiguration siteConfiguration);
        /// <summary>
        /// Besides the source configuration, the caller supplies a name and a description.
        /// </summary>
        Task<SiteConfiguration> CloneSiteConfigurationAsync(SiteConfiguration siteConfiguration, string name, string description);
        Task DeleteSiteConfigurationAsync(SiteConfiguration siteConfiguration);
        Task<SiteConfiguration> EditSiteConfigurationAsync(SiteConfiguration siteConfiguration);
        Task<SiteConfiguration> PublishSiteConfigurationAsync(SiteConfiguration siteConfiguration);
        Task<SiteConfiguration> MakeSiteConfigurationActiveAsync(SiteConfiguration siteConfiguration);
        Task<SiteConfiguration> CompleteSiteConfigurationAsync(SiteConfiguration siteConfiguration);
        Task<List<Bay>> GetBaysAsync(SiteConfiguration siteConfiguration);
        Task<Bay> AddBayAsync(SiteConfiguration siteConfiguration, Bay bay);
        /// <summary>
        /// These are overloads of the parameterless reads, told apart only by the SiteConfiguration
        /// argument. A call with no arguments binds to the earlier overloads, because those have
        /// defaults for every parameter.
        /// </summary>
        Task<List<Radar>> GetRadarsAsync(SiteConfiguration siteConfiguration);
        /// <summary>
        /// The radar is identified only by its serial string, and the call returns no value.
        /// </summary>
        Task RegisterRadarAsync(SiteConfiguration siteConfiguration, string serial);
        Task<List<Target>> GetTargetsAsync(SiteConfiguration siteConfiguration);
        Task<List<LaunchArea>> GetLaunchAreasAsync(SiteConfiguration siteConfiguration);
        Task<Target> AddTargetAsync(SiteConfiguration siteConfiguration, Target target);
        Task<LaunchArea> AddLaunchAreaAsync(SiteConfiguration siteConfiguration, LaunchArea launchArea);
        /// <summary>
        /// All three survey calls return an untyped JObject, so callers must read the response
        /// fields themselves. The forceStart and statusCheck flags are passed through as given.
        /// </summary>
        Task<JObject> StartRadarSurveyAsync(SiteConfiguration siteConfiguration, bool forceStart);
        Task<JObject> RadarSurveyStatusAsync(SiteConfiguration siteConfiguration, bool statusCheck);
        Task<JObject> AbortRadarSurveyAsync(SiteConfiguration siteConfiguration);
    }
}

/*
 * Works with site configuration data by following hypermedia links rather than building URLs. The
 * parameterless collection reads (configurations, launch areas, radars, clubs, targets) and the
 * active configuration read use the top-level ApiInfo link table; every other operation follows a
 * named link carried by the SiteConfiguration or Target it is given, such as "edit", "publish",
 * "add_bay" or "start_radar_survey". Most calls authenticate with the base class's LoginApi.Login,
 * while target edit and delete take a login argument. Paged responses from configuration links are
 * unwrapped to their Items, and the radar survey calls return raw JObject results.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Apis
{
    internal class ConfigurationApi : ApiBase, IConfigurationApi
    {
        /// <summary>
        /// Read only by the parameterless collection getters and GetActiveConfigurationAsync.
        /// </summary>
        private ApiInfo ApiInfo { get; }

        /// <summary>
        /// ApiInfo defaults to null, and then every method that reads ApiInfo.Links throws
        /// NullReferenceException; only the methods that take a SiteConfiguration or a Target work
        /// without it.
        /// </summary>
        public ConfigurationApi(IRangeClient rangeClient, ApiInfo apiInfo=null)
            : base(rangeClient)
        {
            ApiInfo = apiInfo;
        }

        public Task<List<SiteConfiguration>> GetConfigurationsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {   
            var link = ApiInfo.Links["configuration"];
            // These top-level lists go through GetAllItemsAsync, whereas the overloads that take a
            // SiteConfiguration perform a single PaginatedResponse request and return its Items.
            return link.GetAllItemsAsync<SiteConfiguration>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<SiteConfiguration> GetActiveConfigurationAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            Link link;
            // Uses the dedicated "get_active_configuration" link when ApiInfo advertises one, and
            // otherwise falls back to the generic "configuration" link.
            if (!ApiInfo.Links.TryGetValue("get_active_configuration", out link))
            {
                link = ApiInfo.Links["configuration"];
            }
           
            return link.PerformAsync<SiteConfiguration>(LoginApi.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }

        public Task<List<LaunchArea>> GetLaunchAreasAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["launchareas"];
            return link.GetAllItemsAsync<LaunchArea>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<List<Radar>> GetRadarsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["radars"];
            return link.GetAllItemsAsync<Radar>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<List<Club>> GetClubsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["clubs"];
            return link.GetAllItemsAsync<Club>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<List<Target>> GetTargetsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["targets"];
            return link.GetAllItemsAsync<Target>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task EditTargetAsync(Target target, ILogin login)
        {
            // The target is sent as the body to its own "edit" link; a null login falls back to
            // LoginApi.Login.
            return target.Links["edit"].PerformAsync(login ?? LoginApi.Login, target);
        }

        public Task DeleteTargetAsync(Target target, ILogin login)
        {
            // The target's "delete" link is performed with a null body.
            return target.Links["delete"].PerformAsync(login, null);
        }

        public Task<SiteConfiguration> RefreshSiteConfigurationAsync(SiteConfiguration siteConfiguration)
        {
            // Follows the configuration's own "self" link with the configuration as body and
            // returns the SiteConfiguration from the response.
            return siteConfiguration.Links["self"].PerformAsync<SiteConfiguration>(LoginApi.Login, siteConfiguration);
        }

        public Task<SiteConfiguration> CloneSiteConfigurationAsync(SiteConfiguration siteConfiguration, string name, string description)
        {
            // The clone request body is an anonymous object holding only Name and Description, not
            // the whole configuration.
            return siteConfiguration.Links["clone"].PerformAsync<SiteConfiguration>(LoginApi.Login, new
            {
                Name = name,
                Description = description
            });
        }

        public Task DeleteSiteConfigurationAsync(SiteConfiguration siteConfiguration)
        {
            return siteConfiguration.Links["delete"].PerformAsync<SiteConfiguration>(LoginApi.Login, siteConfiguration);
        }

        public async Task<SiteConfiguration> EditSiteConfigurationAsync(SiteConfiguration siteConfiguration)
        {
            // The edited configuration comes from the server's response, not from the object
            // passed in.
            var editedConfiguration = await siteConfiguration.Links["edit"].PerformAsync<SiteConfiguration>(LoginApi.Login, siteConfiguration);
            return editedConfiguration;
        }

        public Task<SiteConfiguration> PublishSiteConfigurationAsync(SiteConfiguration siteConfiguration)
        {
            // Publish sends no body; the response is returned as the resulting SiteConfiguration,
            // as with "set_active" and "complete" below.
            return siteConfiguration.Links["publish"].PerformAsync<SiteConfiguration>(LoginApi.Login);
        }

        public Task<SiteConfiguration> MakeSiteConfigurationActiveAsync(SiteConfiguration siteConfiguration)
        {
            var link = siteConfiguration.Links["set_active"];
            return link.PerformAsync<SiteConfiguration>(LoginApi.Login);
        }

        public Task<SiteConfiguration> CompleteSiteConfigurationAsync(SiteConfiguration siteConfiguration)
        {
            var link = siteConfiguration.Links["complete"];
            return link.PerformAsync<SiteConfiguration>(LoginApi.Login);
        }

        // Bays
        public async Task<List<Bay>> GetBaysAsync(SiteConfiguration siteConfiguration)
        {
            var link = siteConfiguration.Links["all_bays"];
            // Only the Items of this single response page are returned; the rest of the paged
            // response is dropped.
            var bayResponse = await link.PerformAsync<PaginatedResponse<Bay>>(LoginApi.Login);
            return bayResponse.Items;
        }

        public Task<Bay> AddBayAsync(SiteConfiguration siteConfiguration, Bay bay)
        {
            var link = siteConfiguration.Links["add_bay"];
            // The bay is posted to the configuration's "add_bay" link and the created Bay is read
            // from the response.
            return link.PerformAsync<Bay>(LoginApi.Login, bay);
        }

        public async Task<List<Radar>> GetRadarsAsync(SiteConfiguration siteConfiguration)
        {
            var link = siteConfiguration.Links["radars"];
            var radarResponse = await link.PerformAsync<PaginatedResponse<Radar>>(LoginApi.Login).ConfigureAwait(false);
            return radarResponse.Items;
        }
        
        public Task RegisterRadarAsync(SiteConfiguration siteConfiguration, string serial)
        {
            throw new System.NotSupportedException();
        }

        // Targets
        public async Task<List<Target>> GetTargetsAsync(SiteConfiguration siteConfiguration)
        {
            // Same single-page pattern as the bays: one PaginatedResponse request to
            // "all_targets", returning its Items.
            var link = siteConfiguration.Links["all_targets"];
            var targetsResponse =
                await link.PerformAsync<PaginatedResponse<Target>>(LoginApi.Login).ConfigureAwait(false);
            return targetsResponse.Items;
        }

        public Task<Target> AddTargetAsync(SiteConfiguration siteConfiguration, Target target)
        {
            var link = siteConfiguration.Links["add_target"];
            return link.PerformAsync<Target>(LoginApi.Login, target);
        }

        // Launch area
        public async Task<List<LaunchArea>> GetLaunchAreasAsync(SiteConfiguration siteConfiguration)
        {
            var link = siteConfiguration.Links["all_launchareas"];
            var launchareaResponse =
                await link.PerformAsync<PaginatedResponse<LaunchArea>>(LoginApi.Login).ConfigureAwait(false);
            return launchareaResponse.Items;
        }

        public Task<LaunchArea> AddLaunchAreaAsync(SiteConfiguration siteConfiguration, LaunchArea launchArea)
        {
            // Like add_bay and add_target, the new item is the request body and the response is
            // returned as the typed item.
            var link = siteConfiguration.Links["add_launcharea"];
            return link.PerformAsync<LaunchArea>(LoginApi.Login, launchArea);
        }

        public Task<JObject> StartRadarSurveyAsync(SiteConfiguration siteConfiguration, bool forceStart)
        {
            // The survey calls return the response as an untyped JObject; the ForceStart and
            // CheckStatus flags travel as anonymous-object bodies, and abort sends none.
            return siteConfiguration.Links["start_radar_survey"].PerformJObjectAsync(LoginApi.Login, new { ForceStart = forceStart });
        }

        public Task<JObject> RadarSurveyStatusAsync(SiteConfiguration siteConfiguration, bool statusCheck)
        {
            return siteConfiguration.Links["radar_survey_status"].PerformJObjectAsync(LoginApi.Login, new { CheckStatus = statusCheck });
        }

        public Task<JObject> AbortRadarSurveyAsync(SiteConfiguration siteConfiguration)
        {
            return siteConfiguration.Links["abort_radar_survey"].PerformJObjectAsync(LoginApi.Login);
        }
    }
}

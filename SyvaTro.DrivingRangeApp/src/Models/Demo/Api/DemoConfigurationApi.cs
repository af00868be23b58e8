/*
 * Serves site configuration data in demo mode from the demo service's ApiData. Launch areas,
 * targets and clubs come back as the lists ApiData exposes at call time, with no filtering, and
 * the cancellation token and API version are ignored. Every other member, including the overloads
 * that take a SiteConfiguration, throws NotImplementedException. Dispose does nothing, so the
 * three parameterless reads are the only members that return data here.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    public class DemoConfigurationApi : IConfigurationApi
    {
        /// <summary>
        /// Source of the demo data. It is read on every call, so each result reflects whatever
        /// ApiData holds at that moment.
        /// </summary>
        readonly IDemoService _demoService;

        public DemoConfigurationApi(IDemoService demoService)
        {
            _demoService = demoService;
        }

        /// <summary>
        /// The list is not copied here: the caller receives the list object that ApiData returns. A
        /// caller that adds or removes items may therefore change what later calls see.
        /// </summary>
        public Task<List<LaunchArea>> GetLaunchAreasAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0") => Task.FromResult(_demoService.ApiData.LaunchAreas);

        public Task<List<Target>> GetTargetsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0") => Task.FromResult(_demoService.ApiData.Targets);

        /// <summary>
        /// Clubs follow the same pattern as launch areas and targets, with no site configuration
        /// argument involved.
        /// </summary>
        public Task<List<Club>> GetClubsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0") => Task.FromResult(_demoService.ApiData.Clubs);

        /// <summary>
        /// Listing site configurations and getting the active one both throw, so demo code paths
        /// cannot obtain a SiteConfiguration from this class.
        /// </summary>
        public Task<List<SiteConfiguration>> GetConfigurationsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            throw new NotImplementedException();
        }

        public Task<SiteConfiguration> GetActiveConfigurationAsync(CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Target edit and delete throw NotImplementedException even when a target and login are
        /// supplied.
        /// </summary>
        public Task EditTargetAsync(Target target, ILogin login)
        {
            throw new NotImplementedException();
        }

        public Task DeleteTargetAsync(Target target, ILogin login)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The parameterless radar query also throws, so this class exposes no radar data in demo
        /// mode.
        /// </summary>
        public Task<List<Radar>> GetRadarsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each site configuration lifecycle call below throws for any argument, including null:
        /// refresh, clone, delete, edit, publish, make active and complete.
        /// </summary>
        public Task<SiteConfiguration> RefreshSiteConfigurationAsync(SiteConfiguration siteConfiguration)
        {
            throw new NotImplementedException();
        }

        public Task<SiteConfiguration> CloneSiteConfigurationAsync(SiteConfiguration siteConfiguration, string name, string description)
        {
            throw new NotImplementedException();
        }

        public Task DeleteSiteConfigurationAsync(SiteConfiguration siteConfiguration)
        {
            throw new NotImplementedException();
        }

        public Task<SiteConfiguration> EditSiteConfigurationAsync(SiteConfiguration siteConfiguration)
        {
            throw new NotImplementedException();
        }

        public Task<SiteConfiguration> PublishSiteConfigurationAsync(SiteConfiguration siteConfiguration)
        {
            throw new NotImplementedException();
        }

        public Task<SiteConfiguration> MakeSiteConfigurationActiveAsync(SiteConfiguration siteConfiguration)
        {
            throw new NotImplementedException();
        }

        public Task<SiteConfiguration> CompleteSiteConfigurationAsync(SiteConfiguration siteConfiguration)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This overload takes a SiteConfiguration and throws, unlike the bay queries of
        /// DemoBayApi, which read ApiData.
        /// </summary>
        public Task<List<Bay>> GetBaysAsync(SiteConfiguration siteConfiguration)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Adding a bay, registering a radar and adding a target or launch area all throw, so
        /// nothing can be added to ApiData through this class.
        /// </summary>
        public Task<Bay> AddBayAsync(SiteConfiguration siteConfiguration, Bay bay)
        {
            throw new NotImplementedException();
        }

        public Task<List<Radar>> GetRadarsAsync(SiteConfiguration siteConfiguration)
        {
            throw new NotImplementedException();
        }

        public Task RegisterRadarAsync(SiteConfiguration siteConfiguration, string serial)
        {
            throw new NotImplementedException();
        }

        public Task<Target> AddTargetAsync(SiteConfiguration siteConfiguration, Target target)
        {
            throw new NotImplementedException();
        }

        public Task<LaunchArea> AddLaunchAreaAsync(SiteConfiguration siteConfiguration, LaunchArea launchArea)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The radar survey start, status and abort calls all throw and never produce a JObject.
        /// </summary>
        public Task<JObject> StartRadarSurveyAsync(SiteConfiguration siteConfiguration, bool forceStart)
        {
            throw new NotImplementedException();
        }

        public Task<JObject> RadarSurveyStatusAsync(SiteConfiguration siteConfiguration, bool statusCheck)
        {
            throw new NotImplementedException();
        }

        public Task<JObject> AbortRadarSurveyAsync(SiteConfiguration siteConfiguration)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// These SiteConfiguration overloads throw, while the parameterless GetLaunchAreasAsync and
        /// GetTargetsAsync above return ApiData's lists.
        /// </summary>
        public Task<List<LaunchArea>> GetLaunchAreasAsync(SiteConfiguration siteConfiguration)
        {
            throw new NotImplementedException();
        }

        public Task<List<Target>> GetTargetsAsync(SiteConfiguration siteConfiguration)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            
        }
    }
}

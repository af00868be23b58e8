/*
 * Registers the consumer app's services in the IoC container on top of the base module's
 * registrations. Navigation, feature toggles, friends, activity and what's-new services are
 * registered as singletons against their interfaces. A single StatsRepo instance backs the stats
 * repository interface and the five stats data-model interfaces. ActivityListNavigation is
 * registered as a plain type rather than as a singleton.
 */
using System;
using System.Threading;
using MvvmCross;
using SyvaTro.AppCore.IoC;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Player;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Repositories;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Shared.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Util;

namespace SyvaTro.DrivingRangeApp.IoC
{
    public class ConsumerAppServiceModules : ServiceModules
    {
        public ConsumerAppServiceModules(SynchronizationContext mainThreadSyncContext) : base(mainThreadSyncContext)
        {
        }

        public override void Load(IQuavitoIoCProvider provider)
        {
            // The base registrations run first, so the shared services exist before the
            // app-specific ones are added.
            base.Load(provider);
            
            provider.RegisterTypeAsSingleton<INavigationFlowService, NavigationFlowService>();
            provider.RegisterTypeAsSingleton<INavigationProvider, PhoneNavigationProvider>();
            provider.RegisterTypeAsSingleton<IFeatureToggles, FeatureToggles>();
            
            provider.RegisterTypeAsSingleton<IActivityReportProvider, ActivityReportProvider>();
            provider.RegisterTypeAsSingleton<IFriendsRepository, FriendsRepository>();
            provider.RegisterTypeAsSingleton<IFriendsConsentsRepository, FriendsConsentsRepository>();

            provider.RegisterTypeAsSingleton<IActivityRepository, ActivityRepository>();
            provider.RegisterTypeAsSingleton<IWhatsNewRepository,WhatsNewRepository>();
            provider.RegisterTypeAsSingleton<IPlayerActivityDataProvider, PlayerActivityDataProvider>();

            // The six registrations below share one Lazy. The first resolution of any of those
            // interfaces constructs StatsRepo through Mvx.IoCProvider, and every later resolution
            // returns that same instance. Lazy<T>'s default thread-safe mode keeps concurrent
            // first requests from creating a second instance.
            var statsRepo = new Lazy<StatsRepo>(() => Mvx.IoCProvider.IoCConstruct<StatsRepo>());
            provider.RegisterLazyAsSingleton<IStatsRepo>(_ => statsRepo.Value);
            provider.RegisterLazyAsSingleton<IDataModel<FairwaysStatsModel>>(_ => statsRepo.Value);
            provider.RegisterLazyAsSingleton<IDataModel<RoundScoresStatsModel>>(_ => statsRepo.Value);
            provider.RegisterLazyAsSingleton<IDataModel<DrivesStatsModel>>(_ => statsRepo.Value);
            provider.RegisterLazyAsSingleton<IDataModel<GreensInRegulationStatsModel>>(_ => statsRepo.Value);
            provider.RegisterLazyAsSingleton<IDataModel<ParScoresStatsModel>>(_ => statsRepo.Value);
            
            // This is not registered as a singleton, unlike the services above.
            provider.RegisterType<ActivityListNavigation>();
        }
    }
}

/*
 * Loads the app's IoC registrations in a single Load call: core services, repositories, demo
 * decorators, logging, delegate factories and use cases. Most entries bind an interface to a
 * concrete type through RegisterTypeAsSingleton. The lazy entries run factory lambdas that fetch
 * their dependencies from Mvx.IoCProvider rather than from the p argument, so those dependencies
 * must be registered by the time the lazy service is first resolved. IActivityService and
 * IBagRepository are each registered twice: first as a plain type, later in Load as a demo
 * decorator. Several interfaces, such as the pin server, network information, heartbeat and
 * virtual golf services, are bound to Null implementations here.
 */
using System.Threading;
using Akavache;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Commands;
using System.IO.Abstractions;
using SyvaTro.Api.Range;
using SyvaTro.Api.Range.Authentication;
using SyvaTro.Api.Range.WebSocket;
using SyvaTro.AppCore.IoC;
using SyvaTro.AppCore.Helpers;
using SyvaTro.AppCore.Services;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.CorrelationGuid;
using SyvaTro.CorrelationGuid.Abstractions;
using SyvaTro.DrivingRangeApp.Abstraction;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Demo.DecoratedServices;
using SyvaTro.DrivingRangeApp.Repositories;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Repository;
using SyvaTro.DrivingRangeApp.Repository.Interfaces;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

// ReSharper disable ArrangeStaticMemberQualifier

namespace SyvaTro.DrivingRangeApp.IoC
{
    /// <summary>
    /// Abstract, so a platform subclass must supply the main-thread SynchronizationContext and may
    /// extend Load.
    /// </summary>
    public abstract class ServiceModules : IQuavitoIoCModule
    {
        /// <summary>
        /// Kept only so it can be handed to QuavitoEventService when that service is first built.
        /// </summary>
        private readonly SynchronizationContext _mainThreadSyncContext;

        protected ServiceModules(SynchronizationContext mainThreadSyncContext)
        {
            _mainThreadSyncContext = mainThreadSyncContext;
        }

        /// <summary>
        /// Virtual; an override that does not call base.Load leaves every registration below
        /// missing.
        /// </summary>
        public virtual void Load(IQuavitoIoCProvider provider)
        {
            // Lazy, so the event service is built on first resolve, using the context captured in
            // the constructor.
            provider.RegisterLazyAsSingleton<IQuavitoEventService>(p => new QuavitoEventService(_mainThreadSyncContext));
            // The data resolver is looked up through Mvx.IoCProvider when the scene reader is
            // first resolved, so IQuavitoDataResolverService must be registered by then, here or in a
            // subclass.
            provider.RegisterLazyAsSingleton<IQuavitoSceneReaderService>(p =>
                new QuavitoSceneReaderService(Mvx.IoCProvider.Resolve<IQuavitoDataResolverService>()));
            
            provider.RegisterTypeAsSingleton<IPropertyInfoService, PropertyInfoService>();
            provider.RegisterTypeAsSingleton<IParameterService, ParameterService>();
            provider.RegisterTypeAsSingleton<IMeasurementValueService, MeasurementValueService>();
            provider.RegisterTypeAsSingleton<IProfileService, ProfileService>();
            provider.RegisterTypeAsSingleton<ISiteService, SiteService>();
            provider.RegisterTypeAsSingleton<IStrokeService, StrokeService>();
            provider.RegisterTypeAsSingleton<ITrajectoryService, TrajectoryService>();
            provider.RegisterTypeAsSingleton<IAverageService, AverageService>();
            provider.RegisterTypeAsSingleton<IClubService, ClubService>();
            provider.RegisterTypeAsSingleton<IErrorHandlingService, ErrorHandlingService>();
            provider.RegisterTypeAsSingleton<IUnitSystemInfoService, UnitSystemInfoService>();
            // Registered again as DemoActivityServiceDecorator further down.
            provider.RegisterTypeAsSingleton<IActivityService, ActivityService>();
            provider.RegisterTypeAsSingleton<IVersionService, VersionService>();
            provider.RegisterTypeAsSingleton<IValidationService, ValidationService>();
            provider.RegisterTypeAsSingleton<IAnalyticsService, AnalyticsService>();
            provider.RegisterTypeAsSingleton<ISharedAudioService, SharedAudioService>();
            provider.RegisterTypeAsSingleton<ILanguageService, LanguageService>();
            provider.RegisterTypeAsSingleton<IGameService, GameService>();
            provider.RegisterTypeAsSingleton<IDebugService, DebugService>();
            provider.RegisterTypeAsSingleton<ISimulateShotService, SimulateShotService>();
            provider.RegisterTypeAsSingleton<IDebugSettingsService, DebugSettingsService>();

            provider.RegisterTypeAsSingleton<IDemoService, DemoService>();
            provider.RegisterTypeAsSingleton<IDemoSimulateShotService, DemoSimulateShotService>();
            provider.RegisterTypeAsSingleton<ISessionService, SessionService>();

            provider.RegisterTypeAsSingleton<IPartnerInfoStoreService, PartnerInfoStoreService>();
            provider.RegisterTypeAsSingleton<IFileSystem, FileSystem>();
            provider.RegisterTypeAsSingleton<ISupportService, SupportService>();
            provider.RegisterTypeAsSingleton<ITokenService, TokenService>();

            // Registered again as DemoBagRepositoryDecorator further down; that decorator wraps
            // its own concrete BagRepository.
            provider.RegisterTypeAsSingleton<IBagRepository, BagRepository>();
            provider.RegisterTypeAsSingleton<ISelectedClubsRepository, SelectedClubsRepository>();
            provider.RegisterTypeAsSingleton<IDataNormalizationService, DataNormalizationService>();
            provider.RegisterTypeAsSingleton<IActivityRepositoryService, ActivityRepositoryService>();
            provider.RegisterTypeAsSingleton<IClubSortingService, ClubSortingService>();

            provider.RegisterTypeAsSingleton<IAppCenter, AppCenterImplementation>();
            provider.RegisterTypeAsSingleton<IAnalytics, AnalyticsImplementation>();
            provider.RegisterTypeAsSingleton<IPinClientService, PinClientService>();
            // The pin server, like the network information, heartbeat and virtual golf services
            // below, gets a Null implementation in this module.
            provider.RegisterTypeAsSingleton<IPinServerService, NullPinServerService>();
            provider.RegisterTypeAsSingleton<IMembershipValidationTimerService, MembershipValidationTimerService>();

            provider.RegisterTypeAsSingleton<ITimeThresholdsSupplier, MembershipExpirationThresholdsSupplier>();
            // Shared as a singleton, every consumer receives the same CountdownTimer, so a Start
            // from one caller restarts the countdown and its events for all of them.
            provider.RegisterTypeAsSingleton<ICountdownTimer, CountdownTimer>();
            provider.RegisterTypeAsSingleton<IDateTimeProvider, DateTimeProvider>();
            provider.RegisterTypeAsSingleton<INetworkInformation, NullNetworkInformation>();
            provider.RegisterTypeAsSingleton<IQrCodeProvider, QrCodeProvider>();
            provider.RegisterTypeAsSingleton<IHeartBeatService, NullHeartBeatService>();

            provider.RegisterTypeAsSingleton<Navigation.ITabsNavigationState, Navigation.TabsNavigationState>();
            provider.RegisterTypeAsSingleton<IAppConfigurationRepository, AppConfigurationRepository>();
            provider.RegisterTypeAsSingleton<ICache, Cache>();

            provider.RegisterTypeAsSingleton<IVirtualGolfService, NullVirtualGolfService>();

            #region DemoServices

            // SettingsService is created with new and no arguments, outside the container, and
            // only the demo decorator wrapping it is exposed as ISettingsService.
            provider.RegisterLazyAsSingleton(p => (ISettingsService)new DemoSettingsServiceDecorator(new SettingsService()));
            
            // The inner LoginService is built with IoCConstruct so the container fills its
            // constructor. The decorator additionally receives the event service and whatever
            // ISettingsService currently resolves to, which here is the settings decorator
            // registered just above.
            provider.RegisterLazyAsSingleton(p => (ILoginService)new DemoLoginServiceDecorator(
                    Mvx.IoCProvider.IoCConstruct<LoginService>(),
                    Mvx.IoCProvider.Resolve<IQuavitoEventService>(),
                    Mvx.IoCProvider.Resolve<ISettingsService>()
                )
            );

            // Unlike the other decorators, this one gets no inner ActivityService, only the
            // profile service.
            provider.RegisterLazyAsSingleton(p => (IActivityService)new DemoActivityServiceDecorator(Mvx.IoCProvider.Resolve<IProfileService>()));

            // IoCConstruct builds a separate concrete BagRepository for the decorator to wrap,
            // instead of resolving IBagRepository, which is bound to this same decorator.
            provider.RegisterLazyAsSingleton(p => (IBagRepository)new DemoBagRepositoryDecorator(
                    Mvx.IoCProvider.IoCConstruct<BagRepository>(),
                    Mvx.IoCProvider.Resolve<IDemoService>(),
                    Mvx.IoCProvider.Resolve<IUnitSystemInfoService>()
                )
            );

            #endregion

            provider.RegisterTypeAsSingleton<ICorrelationGuidService, CorrelationGuidService>();
            provider.RegisterTypeAsSingleton<ILeaderboardService, LeaderboardService>();

            // Open generic registration: every ILogger<T> is resolved as the matching
            // QuavitoMvxLogger<T>.
            provider.RegisterGenericAsSingleton(typeof(ILogger<>), typeof(QuavitoMvxLogger<>));
            // ILogger<T> requests go through the open generic mapping above; the factory covers
            // loggers created by category at run time.
            provider.RegisterTypeAsSingleton<ILoggerFactory, QuavitoMvxLoggerFactory>();

            // RegisterDelegateFactory pairs a type with a delegate type used to create it, here
            // each handler's nested Factory, so callers can create handlers on demand rather than
            // resolve one shared instance.
            provider.RegisterDelegateFactory<Models.MessageHandlers.ActivityMessageHandler, Models.MessageHandlers.ActivityMessageHandler.Factory>();
            provider.RegisterDelegateFactory<Models.MessageHandlers.GuestActivityMessageHandler, Models.MessageHandlers.GuestActivityMessageHandler.Factory>();

            provider.RegisterDelegateFactory<CourseService, CourseService.Factory>();

            provider.RegisterDelegateFactory<ViewModels.Onboarding.BaySelection.DynamicBayRenderViewModel, ViewModels.Onboarding.BaySelection.DynamicBayRenderViewModel.Factory>();
            
            // The use cases are registered by concrete type through RegisterType, without an
            // interface and without the singleton call used above.
            provider.RegisterType<UseCases.IsUserSignedInUseCase>();
            provider.RegisterType<UseCases.AreAllCubsRetiredUseCase>();
            provider.RegisterType<UseCases.IsTabletIosUseCase>();
            provider.RegisterType<UseCases.IsKioskAndroidUseCase>();
            provider.RegisterType<UseCases.IsKioskUseCase>();
            provider.RegisterType<UseCases.IsActivityRunningUseCase>();
            provider.RegisterType<UseCases.IsTabletUseCase>();
            provider.RegisterType<UseCases.ShowsVGUseCase>();
            provider.RegisterType<UseCases.IsBullsEyeChampionshipExpiredUseCase>();
            provider.RegisterType<UseCases.IsAndroidUseCase>();
            provider.RegisterType<UseCases.IsOnePlusDeviceUseCase>();
            provider.RegisterType<UseCases.ShowWhatsNewUseCase>();
            provider.RegisterType<UseCases.IsIosUseCase>();
            // The reconnecting web-socket client and the GraphQL API are paired with delegate
            // types from the API library, WebSocketFactory.CreateWithUri and
            // GraphQLApiFactory.Create, rather than with nested Factory types.
            provider.RegisterDelegateFactory<ReconnectingRangeWebSocketClient, Api.Range.Abstractions.Factories.WebSocketFactory.CreateWithUri>();
            provider.RegisterDelegateFactory<Api.Range.Gql.GraphQLApi, Api.Range.Gql.GraphQLApiFactory.Create>();
        }
    }
}

/*
 * Registers the Android implementations of the app's shared services in the IoC container when the
 * module loads. Load first binds the UI, audio, platform, progress, network, connectivity and
 * image-loading services as singletons. It then lets a subclass add its own registrations through
 * LoadAdditional, and last it adds settings and the range API factories. Load is not virtual, so a
 * subclass takes part only through LoadAdditional.
 */
using MvvmCross;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
using SyvaTro.DrivingRangeApp.Models.Demo.DecoratedServices;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using SyvaTro.Api.Range.Authentication;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.IoC;
using SyvaTro.AppCore.Services;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.IoC
{
    public abstract class BasePlatformSpecificModules : IQuavitoIoCModule
    {
        public void Load(IQuavitoIoCProvider provider)
        {
            provider.RegisterTypeAsSingleton<IUserInteraction, UserInteraction>();
            provider.RegisterTypeAsSingleton<IAudioService, AudioService>();
            provider.RegisterTypeAsSingleton<IPlatformHelperService, PlatformHelperService>();
            provider.RegisterTypeAsSingleton<IProgressHudService, ProgressHudService>();
            provider.RegisterTypeAsSingleton<INetworkService, NetworkService>();
            provider.RegisterTypeAsSingleton<IConnectivityHelper, ConnectivityHelper>();
            // The data resolver is built on first resolve, through GetDataResolverService, not
            // when the module loads.
            provider.RegisterLazyAsSingleton<IQuavitoDataResolverService>(GetDataResolverService);
            provider.RegisterTypeAsSingleton<IQuavitoImageLoader, GlideImageLoader>();

            // Subclass registrations run after the common singletons and before the settings and
            // range client registrations.
            LoadAdditional(provider);
            SetupThirdParty(provider);
            SetupRangeClient(provider);
        }

        protected abstract void LoadAdditional(IQuavitoIoCProvider provider);

        private static IQuavitoDataResolverService GetDataResolverService(IQuavitoIoCProvider provider)
        {
            // The provider argument is not used. MvvmCross's IoCConstruct builds the instance and
            // fills its constructor parameters from the Mvx container.
            return Mvx.IoCProvider.IoCConstruct<QuavitoDataResolverService>();
        }

        private static void SetupThirdParty(IQuavitoIoCProvider provider)
        {
            // CrossSettings.Current is read only when ISettings is first resolved.
            provider.RegisterLazyAsSingleton<ISettings>(p => CrossSettings.Current);
        }

        private static void SetupRangeClient(IQuavitoIoCProvider provider)
        {
            // Each call pairs a type with a factory delegate type from the range API abstractions.
            // The cloud API and cloud login are registered through their Demo decorator types.
            provider.RegisterDelegateFactory<SyvaTro.Api.Range.RangeClient, SyvaTro.Api.Range.Abstractions.Factories.RangeClientFactory.Create>();
            provider.RegisterDelegateFactory<SyvaTro.Api.Range.SessionContainer, SyvaTro.Api.Range.Abstractions.Factories.SessionContainerFactory.Create>();
            provider.RegisterDelegateFactory<DemoCloudClientDecorator, SyvaTro.Api.Range.Abstractions.Factories.CloudApiFactory.Create>();
            provider.RegisterDelegateFactory<DemoCloudLoginDecorator, SyvaTro.Api.Range.Abstractions.Factories.CloudLoginFactory.Create>();
            provider.RegisterDelegateFactory<UserNamePasswordLogin, SyvaTro.Api.Range.Abstractions.Authentication.UserNamePasswordLoginFactory.Create>();
            provider.RegisterDelegateFactory<TokenOnlyLogin, SyvaTro.Api.Range.Abstractions.Authentication.TokenOnlyLoginFactory.Create>();
            provider.RegisterDelegateFactory<TempAuthenticationLogin, SyvaTro.Api.Range.Abstractions.Authentication.TempAuthenticationLoginFactory.Create>();
            provider.RegisterDelegateFactory<RefreshTokenLogin, SyvaTro.Api.Range.Abstractions.Authentication.RefreshTokenLoginFactory.Create>();
            provider.RegisterDelegateFactory<MachineToMachineLogin, SyvaTro.Api.Range.Abstractions.Authentication.MachineToMachineLoginFactory.Create>();
        }
    }
}

// Stands in for the Android platform modules (the Android views' BasePlatformSpecificModules and
// PlatformSpecificModules): registers the console stand-ins in place of the Android services, the
// sign-in browser that the Android sign-in views are, and the same settings and range client
// factories.
using MvvmCross;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using IdentityModel.OidcClient.Browser;
using SyvaTro.Api.Range.Authentication;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.IoC;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Demo.DecoratedServices;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    /// <summary>
    /// Registers the platform services as singletons, including the given PlatformConsole itself,
    /// so the services that take a console share the host's instance. The data resolver is built
    /// through Mvx.IoCProvider on first request, settings come from CrossSettings.Current, and the
    /// range client and login types get delegate factories.
    /// </summary>
    public class PlatformModules : IQuavitoIoCModule
    {
        private readonly PlatformConsole _console;

        public PlatformModules(PlatformConsole console)
        {
            _console = console;
        }

        public void Load(IQuavitoIoCProvider provider)
        {
            provider.RegisterLazyAsSingleton(p => _console);
            provider.RegisterTypeAsSingleton<IUserInteraction, UserInteraction>();
            provider.RegisterTypeAsSingleton<IAudioService, AudioService>();
            provider.RegisterTypeAsSingleton<IPlatformHelperService, PlatformHelperService>();
            provider.RegisterTypeAsSingleton<IProgressHudService, ProgressHudService>();
            provider.RegisterTypeAsSingleton<INetworkService, NetworkService>();
            provider.RegisterLazyAsSingleton<IQuavitoDataResolverService>(p => Mvx.IoCProvider.IoCConstruct<DataResolverService>());
            provider.RegisterTypeAsSingleton<IQuavitoImageLoader, ImageLoader>();
            provider.RegisterTypeAsSingleton<IWifiService, WifiService>();
            provider.RegisterTypeAsSingleton<IInactivityTimerService, NullInactivityTimerService>();
            provider.RegisterTypeAsSingleton<ISystemInfoService, SystemInfoService>();
            provider.RegisterTypeAsSingleton<IBrowser, OidcBrowser>();
            provider.RegisterLazyAsSingleton<ISettings>(p => CrossSettings.Current);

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

/*
 * Base MvvmCross application that resolves shared services lazily from the IoC container and runs
 * startup in a fixed order. Initialize sets up Akavache under the app name and resolves several
 * services eagerly so they exist from launch. It then starts fetching the championship
 * configuration on a background task without awaiting it, lets the subclass register its start
 * screen, and calls VersionTracking.Track. ClearAccessToken is the shared credential and account
 * reset that subclasses call.
 */
using System;
using Akavache;
using MvvmCross;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Repository.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using Xamarin.Essentials;

namespace SyvaTro.DrivingRangeApp
{
    public abstract class BaseApp : MvxApplication
    {
        protected Lazy<ISettingsService> SettingsService { get; } = new Lazy<ISettingsService>(() => Mvx.IoCProvider.Resolve<ISettingsService>());
        protected Lazy<IPlatformHelperService> PlatformHelperService { get; } = new Lazy<IPlatformHelperService>(() => Mvx.IoCProvider.Resolve<IPlatformHelperService>());
        protected Lazy<ShowWhatsNewUseCase> ShowWhatsNewUseCase { get; } = new Lazy<ShowWhatsNewUseCase>(() => Mvx.IoCProvider.Resolve<ShowWhatsNewUseCase>());

        protected abstract void SetupAppStart();

        public override void Initialize()
        {
            base.Initialize();
            Registrations.Start("SyvaTroGolf");

            Mvx.IoCProvider.Resolve<IUnitSystemInfoService>();
            Mvx.IoCProvider.Resolve<INetworkService>();
            Mvx.IoCProvider.Resolve<IAnalyticsService>();
            Mvx.IoCProvider.Resolve<IStrokeService>();
            Mvx.IoCProvider.Resolve<ILanguageService>();
            var configurationRepository = Mvx.IoCProvider.Resolve<IAppConfigurationRepository>();
            System.Threading.Tasks.Task.Run(() => configurationRepository.GetBullseyeChampionshipConfiguration());
            SetupAppStart();

            VersionTracking.Track();
        }

        protected override IMvxViewModelLocator CreateDefaultViewModelLocator()
        {
            var viewModelLocator = base.CreateDefaultViewModelLocator();
            // Registering the locator as a singleton lets later code resolve this same instance
            // from the container.
            Mvx.IoCProvider.RegisterSingleton(viewModelLocator);
            return viewModelLocator;
        }

        protected static void ClearAccessToken(ISettingsService settingsService)
        {
            Preferences.Set("AccessToken", default(string));
            Preferences.Set("RefreshToken", default(string));
            Preferences.Set("AccessTokenExpiration", default(string));
            settingsService.AccountId = default;
            settingsService.ClearAccessTokens();
            // Marking the account temporary makes App's start selection route the next start to
            // the root screen, unless the what's-new screen applies.
            settingsService.TemporaryAccount = true;
            settingsService.Normalized = false;
            settingsService.Profile = null;
            settingsService.IsNewUser = false;
        }
    }
}

/*
 * Picks the start screen the app registers at launch and again after a reset. Kiosk mode clears
 * stored credentials and goes straight to the root view model. Otherwise, a token still kept in
 * the "AccessToken" preference is cleared first. Then the what's-new screen, the root screen (for
 * a missing token expiration or a temporary account), or a main view model chosen by device is
 * registered.
 */
using Xamarin.Essentials;

namespace SyvaTro.DrivingRangeApp
{
    public abstract class App : BaseApp
    {
        /// <summary>
        /// Set on the what's-new and root-screen paths. Reset re-runs start selection only when it
        /// is true, and kiosk starts leave it unchanged.
        /// </summary>
        bool _startedThroughOnboarding;

        protected override void SetupAppStart()
        {
            var settingsService = SettingsService.Value;
            if (settingsService.KioskMode)
            {
                ClearAccessToken(settingsService);

                DoRegisterStartRootViewModel();
                return;
            }

            RegisterStart(settingsService);
        }

        protected abstract void DoRegisterStartRoot();
        protected abstract void DoRegisterStartWhatsNew();
        protected abstract void DoRegisterStartRootViewModel();
        protected abstract void DoRegisterMainActivityViewModel();

        public override void Reset()
        {
            base.Reset();

            if (_startedThroughOnboarding)
            {
                SetupAppStart();
            }
        }

        private void RegisterStart(Services.Interfaces.ISettingsService settingsService)
        {
            ClearTokensIfOldType(settingsService);

            if (ShowWhatsNewUseCase.Value.Run())
            {
                DoRegisterStartWhatsNew();

                _startedThroughOnboarding = true;
            }
            else if (settingsService.AccessTokenExpiration == default || settingsService.TemporaryAccount)
            {
                DoRegisterStartRoot();

                _startedThroughOnboarding = true;
            }
            else
            {
                // iOS devices and tablets on any platform get the root view model; the remaining
                // phones get the main activity view model.
                if (PlatformHelperService.Value.Platform == Services.Platform.IOS || PlatformHelperService.Value.IsTablet)
                {
                    DoRegisterStartRootViewModel();
                }
                else
                {
                    DoRegisterMainActivityViewModel();
                }

                _startedThroughOnboarding = false;
            }
        }

        private static void ClearTokensIfOldType(Services.Interfaces.ISettingsService settingsService)
        {
            if (!string.IsNullOrEmpty(Preferences.Get("AccessToken", string.Empty)))
            {
                ClearAccessToken(settingsService);
            }
        }
    }
}

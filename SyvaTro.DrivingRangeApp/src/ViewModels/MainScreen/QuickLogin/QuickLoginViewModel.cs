/*
 * Drives the quick-login entry screen, where the user types a six-character PIN or scans a QR
 * code; both routes end in DoConnect. A QR payload is turned into a PIN, analysis is paused while
 * it is handled, and LastContentWasQr records which source was used. DoConnect checks for internet
 * and then navigates to the connecting screen. ViewAppeared reads LastConnectFailReason from the
 * PIN client service; when it is not None, it shows a QR or PIN error banner chosen by
 * LastContentWasQr and resets the reason.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.MainScreen.QuickLogin
{
    public class QuickLoginViewModel : BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IPinClientService _pinClientService;
        private readonly INetworkService _networkService;
        private readonly IPlatformHelperService _platformHelperService;

        private bool _hasCameraPermission;
        /// <summary>
        /// Set to true for the whole time DoQrCodeFoundCommand handles a scanned payload.
        /// </summary>
        private bool _pauseAnalyzing;
        
        public string QuickLoginDescriptionText => Strings.QuickLoginDescriptionText;

        public string QuickLoginToolbarTitle => Strings.QuickLoginTitle.ToUpperInvariant();

        public ICommand CloseCommand { get; }
        
        public ICommand RequestCameraPermissionCommand { get; }

        public ICommand PinEnteredCommand { get; }
        
        public ICommand QrCodeFoundCommand { get; }

        /// <summary>
        /// Set before each connection attempt. It is read both when building the connecting
        /// parameters and when choosing which error banner to show.
        /// </summary>
        public bool LastContentWasQr { get; private set; }

        public bool HasCameraPermission
        {
            get => _hasCameraPermission;
            set => SetProperty(ref _hasCameraPermission, value, nameof(HasCameraPermission));
        }

        public bool PauseAnalyzing
        {
            get => _pauseAnalyzing;
            set => SetProperty(ref _pauseAnalyzing, value, nameof(PauseAnalyzing));
        }
        
        public string UsePinInsteadText => Strings.QuickLoginUsePin;
        
        public string UseCameraText => Strings.QuickLoginUseCamera;
        
        public string AllowCameraAccessText => Strings.QuickLoginAllowCameraAccess;
        
        public string ActivateCameraText => Strings.QuickLoginActivateCamera;
        
        public string GiveAccessText => Strings.QuickLoginGiveAccess;
        
        public string PinDescriptionText => Strings.QuickLoginPinDescription;

        public QuickLoginViewModel(IQuavitoEventService eventService,
                                   IMvxNavigationService navigationService,
                                   IPinClientService pinClientService,
                                   INetworkService networkService,
                                   IPlatformHelperService platformHelperService)
            : base(eventService, navigationService)
        {
            _pinClientService = pinClientService;
            _networkService = networkService;
            _platformHelperService = platformHelperService;
            _navigationService = navigationService;
            
            RequestCameraPermissionCommand = new MvxAsyncCommand<bool>(DoRequestCameraPermissionCommand);
            PinEnteredCommand = new MvxAsyncCommand<string>(DoPinEnteredCommand);
            QrCodeFoundCommand = new MvxAsyncCommand<string>(DoQrCodeFoundCommand);
            CloseCommand = new MvxAsyncCommand(DoCloseCommand);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // The error shows once: the reason is reset to None right after the banner, so the
            // next appearance shows nothing unless a new failure was recorded.
            if (_pinClientService.LastConnectFailReason != ConnectFailReason.None)
            {
                if (LastContentWasQr)
                {
                    ShowBanner(Strings.QuickLoginQrError, 10);
                }
                else
                {
                    ShowBanner(Strings.QuickLoginPinError, 10);
                }
                _pinClientService.LastConnectFailReason = ConnectFailReason.None;
            }
        }

        private Task DoCloseCommand()
        {
            // Clears any pending fail reason so no stale error banner appears the next time this
            // screen is shown.
            _pinClientService.LastConnectFailReason = ConnectFailReason.None;
            return _navigationService.ChangePresentation(new MvxPopToRootPresentationHint());
        }

        private async Task DoRequestCameraPermissionCommand(bool trackDenies)
        {
            // The trackDenies flag is passed through to the platform helper; the awaited result
            // replaces HasCameraPermission, which raises change notification.
            HasCameraPermission = await _platformHelperService.RequestCameraPermission(trackDenies);
        }

        private Task DoPinEnteredCommand(string pin)
        {
            // Any length other than six is ignored without a message; for example, a five-digit
            // entry returns a completed task and nothing else happens.
            if (pin.Length != 6)
            {
                return Task.CompletedTask;
            }

            // Marked as non-QR before DoConnect, which copies this flag into the navigation
            // parameters.
            LastContentWasQr = false;
            return DoConnect(pin);
        }

        private async Task DoQrCodeFoundCommand(string payload)
        {
            try
            {
                // The finally block resets the pause on every exit, including the early return for
                // an unreadable payload and any thrown exception.
                PauseAnalyzing = true;

                var pin = Constants.QuickLogin.GetPin(payload);
                // A payload that yields no PIN shows the QR error banner and leaves
                // LastContentWasQr as it was.
                if (string.IsNullOrEmpty(pin))
                {
                    ShowBanner(Strings.QuickLoginQrError, 10);
                    return;
                }

                LastContentWasQr = true;

                await DoConnect(pin).ConfigureAwait(false);
            }
            finally
            {
                PauseAnalyzing = false;
            }
        }

        private Task DoConnect(string pin)
        {
            // Without internet, a shorter banner is shown and no navigation happens.
            if (!_networkService.IsInternetAvailable)
            {
                ShowBanner(Strings.NoInternetConnectionMessage, 5);
                return Task.CompletedTask;
            }

            // FromDeeplink is false here because both entry routes on this screen are manual.
            return _navigationService.Navigate<QuickLoginConnectingViewModel, QuickLoginConnectingViewModel.Parameters>(new QuickLoginConnectingViewModel.Parameters
            {
                Pin = pin,
                FromQR = LastContentWasQr,
                FromDeeplink = false
            });
        }
    }
}

/*
 * Shows the quick-login success screen with its localized texts and records in analytics how the
 * connection was started. Closing disconnects the PIN client and then pops navigation back to the
 * root.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.MainScreen.QuickLogin
{
    public class QuickLoginConnectedViewModel : BaseViewModel<QuickLoginConnectedViewModel.Parameters>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IPinClientService _pinClientService;
        private readonly IAnalyticsService _analyticsService;
        
        public string ConnectedTitleText => Strings.ConnectedToScreenTitleText;

        public string ConnectedDescriptionText => Strings.QuickLoginConnectedDescription;
        
        public string ContinueButtonText => Strings.Continue;

        public MvxAsyncCommand CloseCommand { get; }

        public QuickLoginConnectedViewModel(IQuavitoEventService eventService,
                                            IMvxNavigationService navigationService,
                                            IPinClientService pinClientService,
                                            IAnalyticsService analyticsService)
            : base(eventService, navigationService)
        {
            _navigationService = navigationService;
            _pinClientService = pinClientService;
            _analyticsService = analyticsService;
            
            CloseCommand = new MvxAsyncCommand(DoCloseCommand);
        }

        private Task DoCloseCommand()
        {
            // Disconnects first, then returns the pop-to-root task for the command to await.
            _pinClientService.Disconnect();
            return _navigationService.ChangePresentation(new MvxPopToRootPresentationHint());
        }

        public override void Prepare(Parameters parameter)
        {
            // A null parameter records no event. Each flag is formatted as text, so true gives
            // "True" and a null FromQR gives an empty string.
            if (parameter != null)
            {
                _analyticsService.TrackEvent("QuickLogin", new Dictionary<string, string>
                {
                    { "FromDeepLink", $"{parameter.FromDeeplink}" },
                    { "FromQR", $"{parameter.FromQR}" },
                });
            }
        }

        /// <summary>
        /// Navigation payload telling how the quick login began; FromQR is nullable, so callers may
        /// leave it unset.
        /// </summary>
        public class Parameters
        {
            public bool FromDeeplink { get; set; }
            public bool? FromQR { get; set; }
        }
    }
}

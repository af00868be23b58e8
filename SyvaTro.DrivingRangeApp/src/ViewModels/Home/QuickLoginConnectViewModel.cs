/*
 * Backs a screen offering range play and quick login. The constructor wires three async commands,
 * and the quick-login command routes by sign-in state: signed-in users go to the quick-login view
 * model, while others get a confirmation whose action switches to the player profile tab. Title
 * properties read localized strings on each access, so a language change only needs
 * property-changed notifications to refresh bound labels.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen.QuickLogin;
using SyvaTro.DrivingRangeApp.ViewModels.Player;

namespace SyvaTro.DrivingRangeApp.ViewModels.Home
{
    public class QuickLoginConnectViewModel : BaseViewModel
    {
        private readonly IsUserSignedInUseCase _isUserSignedInUseCase;
        private readonly IUserInteraction _userInteraction;

        public MvxAsyncCommand PlayOnRangeCommand { get; }
        public MvxAsyncCommand ShowQuickLoginCommand { get; }
        public MvxAsyncCommand InfoCommand { get; }

        /// <summary>
        /// Each title is computed rather than stored, so it reflects the current Strings values
        /// whenever a binding re-reads it.
        /// </summary>
        public string QuickLoginTitle => Strings.QuickLogin;

        public string PlayOnRangeTopTitle => Strings.PlayOn;

        public string PlayOnRangeBottomTitle => Strings.Range;

        public string PlayInSimulatorTopTitle => Strings.PlayIn;

        public string PlayInSimulatorBottomTitle => Strings.Simulator;

        public QuickLoginConnectViewModel(
            IsUserSignedInUseCase isUserSignedInUseCase,
            IUserInteraction userInteraction,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService)
            : base (eventService, navigationService)
        {
            _isUserSignedInUseCase = isUserSignedInUseCase;
            _userInteraction = userInteraction;

            PlayOnRangeCommand = new MvxAsyncCommand(DoPlayOnRangeCommand);
            ShowQuickLoginCommand = new MvxAsyncCommand(DoShowQuickLoginCommand);
            InfoCommand = new MvxAsyncCommand(DoInfoCommand);
        }

        /// <summary>
        /// Completes immediately without navigating or showing anything.
        /// </summary>
        private Task DoInfoCommand() => Task.CompletedTask;

        private Task DoPlayOnRangeCommand() => NavigationService.Navigate<HomeViewModel>();

        private Task DoShowQuickLoginCommand()
        {
            // In demo mode the command returns at once, so neither navigation nor the sign-in
            // prompt happens.
            if (DemoModeEnabled)
            {
                return Task.CompletedTask;
            }

            if (_isUserSignedInUseCase.Run())
            {
                return NavigationService.Navigate<QuickLoginViewModel>();
            }
            
            // When not signed in, the tab change to the player profile is passed as the confirm
            // action, with OK and Cancel labels. The command's task completes here regardless of
            // that action.
            _userInteraction.Confirm(
                Strings.QuickLoginNotSignedInText,
                () =>
                    NavigationService.ChangePresentation(new MvxChangeTabPresentationHint(typeof(PlayerProfileTabViewModel))),
            Strings.QuickLoginNotSignedInTitle,
                Strings.OK,
                Strings.Cancel);
           
           return Task.CompletedTask;
        }

        /// <summary>
        /// Raising change notifications for all five titles makes bindings re-read them in the new
        /// language. The base handler runs first.
        /// </summary>
        protected override void OnLanguageWillChangeEvent()
        {
            base.OnLanguageWillChangeEvent();

            RaisePropertyChanged(() => QuickLoginTitle);
            RaisePropertyChanged(() => PlayOnRangeTopTitle);
            RaisePropertyChanged(() => PlayOnRangeBottomTitle);
            RaisePropertyChanged(() => PlayInSimulatorTopTitle);
            RaisePropertyChanged(() => PlayInSimulatorBottomTitle);
        }
    }
}

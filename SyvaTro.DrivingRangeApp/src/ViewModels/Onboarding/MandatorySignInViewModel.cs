/*
 * Screen that requires the user to sign in or create a profile before starting an activity.
 * Prepare chooses the title, the description and a success callback according to whether the
 * parameter marks a championship, a membership range or neither. Both account buttons open
 * LoginViewModel with SignIn or Register plus that callback, and LoginViewModel runs the callback
 * after a successful login before closing itself. Close pops back to the root and tries to close
 * modal views.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.Templates;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    /// <summary>
    /// IsMembership drives a membership-specific layout and is true only after the membership
    /// branch of Prepare.
    /// </summary>
    public class MandatorySignInViewModel: BaseViewModel<MandatorySignInViewModelParameter>
    {
        private readonly INavigationFlowService _navigationFlowService;
        private Action _onSuccess;
        private string _descriptionText;
        private bool _isMembership;

        public string HeaderText => Strings.MandatorySignInViewModel_Header.ToUpper();
        public string SignInText => Strings.LoginDashboard_SignIn.ToUpper();
        public string CreateProfileText => Strings.LoginDashboard_CreateProfile.ToUpper();

        public string DescriptionText
        {
            get => _descriptionText;
            set => SetProperty(ref _descriptionText, value);
        }

        public bool IsMembership
        {
            get => _isMembership;
            set => SetProperty(ref _isMembership, value);
        }

        public ICommand SignInCommand { get; }
        public IMvxAsyncCommand CloseCommand { get; }
        public ICommand CreateProfileCommand { get; }
        
        public MandatorySignInViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService) 
            : base(eventService, navigationService)
        {
            _navigationFlowService = navigationFlowService;
            SignInCommand = new MvxAsyncCommand(DoSignInCommand);
            CreateProfileCommand = new MvxAsyncCommand(DoCreateProfileCommand);
            CloseCommand = new MvxAsyncCommand(DoCloseCommand);
        }

        public override void Prepare(MandatorySignInViewModelParameter parameter)
        {
            // A null parameter leaves the texts and _onSuccess unset, so a later login completes
            // without starting any activity.
            if (parameter == null)
            {
                return;
            }
            // Championship is checked first. With both IsChampionship and IsMembership true, the
            // championship texts are used and IsMembership stays false.
            if (parameter.IsChampionship)
            {
                ViewTitle = Strings.MandatorySignInViewModel_Title_Championship.ToUpper();
                DescriptionText = Strings
                    .MandatorySignInViewModel_Description_Championship
                    .TranslateFormat("activityType", GetActivityName(parameter.ActivityType));
                // Always starts a BullsEyeChampionship, whatever ActivityType holds, although the
                // description names ActivityType. Task.Run queues the start without waiting, so
                // the callback returns at once and LoginViewModel goes on to close.
                _onSuccess = () => { Task.Run(() => _navigationFlowService.StartActivity(new BullsEyeChampionship(), parameters => parameters.ShowModally = false)); };
            }
            else if (parameter.IsMembership)
            {
                ViewTitle = Strings.LoginDashboard_MembershipRange.ToUpper();
                DescriptionText = Strings.LoginDashboard_MembershipRangeManual;
                // Prepare never sets this back to false, so it only ever turns true.
                IsMembership = true;
                // Same as the plain branch, but the texts describe the membership range instead of
                // naming the activity.
                _onSuccess = () => { Task.Run(() => _navigationFlowService.StartActivity(parameter.ActivityType, parameters => parameters.ShowModally = false)); };
            }
            else
            {
                ViewTitle = Strings.MandatorySignInViewModel_Title.ToUpper();
                DescriptionText = Strings
                    .MandatorySignInViewModel_Description
                    .TranslateFormat("activityType", GetActivityName(parameter.ActivityType));
                _onSuccess = () => { Task.Run(() => _navigationFlowService.StartActivity(parameter.ActivityType, parameters => parameters.ShowModally = false)); };
            }
        }

        /// <summary>
        /// Maps the activity type to its type id, then turns that id's name into title case for the
        /// description text.
        /// </summary>
        private static string GetActivityName(ActivityType type) => 
            ActivityTypeId.NameToTitleCase(ActivityTypeId.TypeIdFromActivityType(type));

        private Task DoSignInCommand()
        {
            // Uses SignIn rather than OnboardingLogin, so on success LoginViewModel runs
            // _onSuccess and closes itself instead of going to the main activity.
            var parameters = new LoginViewModel.InitializeParameters(OidcType.SignIn, onSuccess: _onSuccess);
            return NavigationService.Navigate<LoginViewModel, LoginViewModel.InitializeParameters>(parameters);
        }
        
        private Task DoCreateProfileCommand()
        {
            var parameters = new LoginViewModel.InitializeParameters(OidcType.Register, onSuccess: _onSuccess);
            return NavigationService.Navigate<LoginViewModel, LoginViewModel.InitializeParameters>(parameters);
        }
        
        private Task DoCloseCommand()
        {
            // Pops to the root and also tries to close modals, so the whole gated flow is left.
            var presentationHint = new MvxPopToRootPresentationHint { TryCloseModals = true };
            return NavigationService.ChangePresentation(presentationHint);
        }
    }
}

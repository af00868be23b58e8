/*
 * Stores the clubs passed in through Prepare and offers three ways on from the screen. Back closes
 * this view. Later asks for confirmation and then opens the main activity. Create opens the login
 * view in registration mode with the stored clubs. Prepare has to run before the create command
 * for the clubs to be forwarded; until then the field is null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Shared.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    /// <summary>
    /// Onboarding offer to create a profile, with any clubs chosen earlier passed on to
    /// registration.
    /// </summary>
    public class CreateProfileViewModel : BaseViewModel<CreateProfileViewModel.InitializeParameters>
    {
        public class InitializeParameters
        {
            /// <summary>
            /// The list is stored as given, and only a getter is exposed, so the reference cannot
            /// be swapped after construction.
            /// </summary>
            public IList<MyBagClub> SelectedClubs { get; }

            /// <summary>
            /// selectedClubs may be null and is passed on to LoginViewModel unchanged.
            /// </summary>
            public InitializeParameters(IList<MyBagClub> selectedClubs = null)
            {
                SelectedClubs = selectedClubs;
            }
        }

        private readonly IUserInteraction _userInteraction;
        private readonly INavigationProvider _navigationProvider;

        /// <summary>
        /// Set only in Prepare and read only by DoCreateProfileCommand. A null value is forwarded
        /// as null, and no empty list is put in its place.
        /// </summary>
        private IList<MyBagClub> _selectedClubs;

        public CreateProfileViewModel(IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IUserInteraction userInteraction,
            INavigationProvider navigationProvider) : base(eventService, navigationService)
        {
            _userInteraction = userInteraction;
            _navigationProvider = navigationProvider;

            BackButtonCommand = new MvxAsyncCommand(DoBackButtonCommand);
            CreateProfileLaterCommand = new MvxAsyncCommand(DoCreateProfileLaterCommand);
            CreateProfileCommand = new MvxAsyncCommand(DoCreateProfileCommand);
        }

        public override bool ShowDemoButtons => false;

        /// <summary>
        /// The title and the register button use the same resource string, upper-cased with the
        /// current culture's rules.
        /// </summary>
        public string TitleText => Strings.LoginDashboard_CreateProfile.ToUpper();
        public string PersonalizedBagText => Strings.LoginDashboard_PersonalizedBag;
        public string FollowProgressText => Strings.LoginDashboard_FollowProgress;
        public string GetInsightsText => Strings.LoginDashboard_Insights;
        public string RegisterText => Strings.LoginDashboard_CreateProfile.ToUpper();
        public string CreateProfileLaterText => Strings.LoginDashboard_CreateProfileLater;

        public IMvxAsyncCommand BackButtonCommand { get; }
        public IMvxAsyncCommand CreateProfileLaterCommand { get; }
        public IMvxAsyncCommand CreateProfileCommand { get; }

        /// <summary>
        /// Prepare assumes a non-null parameter and throws on null.
        /// </summary>
        public override void Prepare(InitializeParameters parameter)
        {
            _selectedClubs = parameter.SelectedClubs;
        }

        private Task DoBackButtonCommand()
        {
            // Closes only this view model. The stored clubs and any other onboarding state are
            // left as they are.
            return NavigationService.Close(this);
        }

        private async Task DoCreateProfileLaterCommand()
        {
            // Index 0 is the first button, the translated "yes". Cancel and dismissal leave the
            // user on this screen.
            if (await _userInteraction.ConfirmAsync(
                    Strings.LoginDashboard_PopupMessage, Strings.LoginDashboard_PopupTitle.ToUpper(),
                    Strings.LoginDashboard_Yes.ToUpper(), Strings.Cancel.ToUpper()) == 0)
            {
                // This path passes no clubs on, so any selection made earlier is not used when the
                // user skips creating a profile.
                await _navigationProvider.NavigateToMainActivity();
            }
        }

        private Task DoCreateProfileCommand()
        {
            // Opens the login view in registration mode and carries the selected clubs forward.
            var initializeParameters = new LoginViewModel.InitializeParameters(OidcType.OnboardingRegister, _selectedClubs);
            return NavigationService?
                .Navigate<LoginViewModel, LoginViewModel.InitializeParameters>(initializeParameters);
        }
    }
}

/*
 * Start screen of onboarding that offers three routes. Get started opens club selection; play as
 * guest marks onboarding finished and goes straight to the main activity; sign in opens
 * LoginViewModel in onboarding-login mode. Two of the three button texts are upper-cased resource
 * strings, and the guest text is used as written.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Shared.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    public class GetStartedViewModel : BaseViewModel
    {
        private bool _finishOnboarding;
        private readonly INavigationProvider _navigationProvider;
        /// <summary>
        /// Has no setter or initializer, so it always reads false.
        /// </summary>
        public override bool ShowDemoButtons { get; }
        public bool FinishOnboarding
        {
            get => _finishOnboarding;
            set => SetProperty(ref _finishOnboarding, value);
        }
        public string GetStartedText => Strings.OnboardingGetStarted.ToUpper();
        public string SignInText => Strings.PlayerSignInText.ToUpper();
        public string PlayAsGuestText => Strings.OnboardingPlayAsGuest;
        public MvxAsyncCommand GetStartedCommand { get; }
        public MvxAsyncCommand PlayAsGuestCommand { get; }
        public MvxAsyncCommand SignInCommand { get; }
        
        public GetStartedViewModel(IQuavitoEventService eventService, 
            IMvxNavigationService navigationService,
            INavigationProvider navigationProvider) : base(eventService, navigationService)
        {
            GetStartedCommand = new MvxAsyncCommand(DoGetStartedCommand);
            PlayAsGuestCommand = new MvxAsyncCommand(DoPlayAsGuestCommand);
            SignInCommand = new MvxAsyncCommand(DoSignInCommand);
            _navigationProvider = navigationProvider;
        }

        private Task DoGetStartedCommand(System.Threading.CancellationToken cancellationToken) =>
            NavigationService.Navigate<SelectClubsOnboardingViewModel>();

        private Task DoPlayAsGuestCommand(System.Threading.CancellationToken arg)
        {
            // Set before navigating, so anything bound to FinishOnboarding gets the change
            // notification from SetProperty before the main activity is opened.
            FinishOnboarding = true;
            return _navigationProvider.NavigateToMainActivity();
        }

        /// <summary>
        /// OnboardingLogin makes LoginViewModel go to the main activity after a successful sign-in,
        /// instead of closing itself and returning here.
        /// </summary>
        private Task? DoSignInCommand(System.Threading.CancellationToken arg) => 
            NavigationService?.Navigate<LoginViewModel, LoginViewModel.InitializeParameters>(new LoginViewModel.InitializeParameters(OidcType.OnboardingLogin));
    }
}

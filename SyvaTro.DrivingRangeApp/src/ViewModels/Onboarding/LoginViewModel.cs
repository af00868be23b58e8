/*
 * Hosts the OIDC login screen. Prepare stores the flow type, the selected clubs, the pop flag and
 * a caller callback. ExecuteOidcCommand maps the flow type to the sign-in or register command of
 * an owned LoginModel, which reports back through OnOidcSuccess or OnOidcFail. On success, a plain
 * sign-in or register runs the caller callback and closes the screen, while the onboarding flows
 * go to the main activity, first adding the selected clubs to the bag for onboarding registration.
 * On failure the progress HUD is dismissed and the screen closes with a dismissed event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Repositories;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Shared.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    public class LoginViewModel : BaseViewModel<LoginViewModel.InitializeParameters>
    {
        /// <summary>
        /// Navigation argument. Only OidcType is required: the clubs default to null, Pop to false
        /// and the callback to none.
        /// </summary>
        public class InitializeParameters
        {
            public Action OnSuccess { get; }
            public OidcType OidcType { get; }
            public IList<MyBagClub> SelectedClubs { get; }
            public bool Pop { get; }

            public InitializeParameters(OidcType oidcType, 
                IList<MyBagClub> selectedClubs = null,
                bool pop = false,
                Action onSuccess = null)
            {
                OidcType = oidcType;
                SelectedClubs = selectedClubs;
                Pop = pop;
                OnSuccess = onSuccess;
            }
        }

        private readonly ILogger<LoginViewModel> _logger;
        private readonly ISettingsService _settingsService;
        private readonly IBagRepository _bagRepository;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly INavigationProvider _navigationProvider;
        private readonly IPlatformHelperService _platformHelperService;
        private OidcType _oidcType;

        private IList<MyBagClub> _selectedClubs;
        private bool _pop;
        private Action _onSuccess;

        public LoginViewModel(
            ILogger<LoginViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            ILoginService loginService,
            ISettingsService settingsService,
            IProgressHudService progressService,
            IBagRepository bagRepository,
            IErrorHandlingService errorHandlingService,
            INavigationProvider navigationProvider,
            IPlatformHelperService platformHelperService) 
            : base(eventService, navigationService)
        {
            _logger = logger;
            _settingsService = settingsService;
            ProgressHudService = progressService;
            _bagRepository = bagRepository;
            _errorHandlingService = errorHandlingService;
            _navigationProvider = navigationProvider;
            _platformHelperService = platformHelperService;
            // Placeholder list that Prepare replaces with whatever the parameter carries,
            // including null.
            _selectedClubs = new List<MyBagClub>();
            // OnOidcSuccess is wrapped in a lambda because LoginModel takes a plain Action.
            // LoginModel calls it without waiting for the returned task, so ProcessOidcRequest
            // finishes independently of the navigation it starts.
            LoginModel = new LoginModel<LoginViewModel>(loginService, logger, errorHandlingService, () => OnOidcSuccess(), OnOidcFail);
            ExecuteOidcCommand = new MvxAsyncCommand(DoExecuteOidcCommand);
            CloseCommand = new MvxAsyncCommand(DoCloseCommand);
        }

        public override bool ShowDemoButtons { get; }
        public IProgressHudService ProgressHudService { get; }

        public LoginModel<LoginViewModel> LoginModel { get; }
        /// <summary>
        /// Forwards to LoginModel, so the view can hand its browser to this view model.
        /// </summary>
        public IBrowser Browser {    get => LoginModel.Browser;
            set => LoginModel.Browser = value;
        }
        public string LoginUri => _settingsService.CloudLoginBaseUrl.ToString();
        public IMvxAsyncCommand ExecuteOidcCommand { get; }
        public IMvxAsyncCommand CloseCommand { get; }

        public override void Prepare(InitializeParameters parameter)
        {
            _oidcType = parameter.OidcType;
            _selectedClubs = parameter.SelectedClubs;
            _pop = parameter.Pop;
            _onSuccess = parameter.OnSuccess;
        }

        private Task DoExecuteOidcCommand()
        {
            // The onboarding variants reuse the same two commands. LoginModel only sees SignIn or
            // Register and keeps its status properties accordingly.
            return _oidcType switch
            {
                OidcType.Register => LoginModel.RegisterCommand.ExecuteAsync(),
                OidcType.SignIn => LoginModel.SignInCommand.ExecuteAsync(),
                OidcType.OnboardingLogin => LoginModel.SignInCommand.ExecuteAsync(),
                OidcType.OnboardingRegister => LoginModel.RegisterCommand.ExecuteAsync(),
                _ => throw new NotSupportedException($"{_oidcType} is not supported in {nameof(DoExecuteOidcCommand)}")
            };
        }

        /// <summary>
        /// Publishes OidcLoginViewDismissedEvent on every close through this command, including the
        /// close that OnOidcFail triggers.
        /// </summary>
        private Task DoCloseCommand()
        {
            _platformHelperService.DismissKeyboard();
            EventService.GetEvent<OidcLoginViewDismissedEvent>().Publish();
            return CloseAsync();
        }

        /// <summary>
        /// The caller callback runs before the screen closes. MandatorySignInViewModel uses it to
        /// start an activity in the background.
        /// </summary>
        private async Task CloseOnSuccess()
        {
            _platformHelperService.DismissKeyboard();
            _onSuccess?.Invoke();
            await CloseAsync();
        }

        private Task CloseAsync()
        {
            // Pop false closes only this view; Pop true pops to the root and also tries to close
            // modal views.
            if (!_pop)
                return NavigationService.Close(this);

            var presentationHint = new MvxPopToRootPresentationHint { TryCloseModals = true };
            return NavigationService.ChangePresentation(presentationHint);
        }

        private async Task OnOidcSuccess()
        {
            // Example: MandatorySignInViewModel passes SignIn with a callback, so the HUD is
            // dismissed, the callback starts the activity and this screen then closes.
            switch (_oidcType)
            {
                case OidcType.SignIn:
                case OidcType.Register:
                    ProgressHudService.Dismiss();
                    await CloseOnSuccess();
                    break;
                case OidcType.OnboardingLogin:
                    await _navigationProvider.NavigateToMainActivity();
                    break;
                case OidcType.OnboardingRegister:
                    // A failure to store the clubs is logged and shown to the user, but onboarding
                    // still moves on to the main activity.
                    try
                    {
                        await _bagRepository.AddClubsToBag(_selectedClubs);
                    }
                    catch (Exception e)
                    {
                        _logger?.LogError(e, e.Message);
                        _errorHandlingService.NotifyUser(e, typeof(BagRepository), true);
                    }
                    await _navigationProvider.NavigateToMainActivity();
                    break;
                default:
                    throw new NotSupportedException($"{_oidcType} is not supported in {nameof(DoExecuteOidcCommand)}");
            }
        }

        /// <summary>
        /// Reached on errors and on cancellation exceptions. A plain UserCancelled result calls
        /// neither callback, so the screen stays open.
        /// </summary>
        private void OnOidcFail()
        {
            ProgressHudService.Dismiss();
            CloseCommand.Execute();
        }
    }
}

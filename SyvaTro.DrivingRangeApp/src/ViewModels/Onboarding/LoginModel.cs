/*
 * Runs OIDC sign-in and registration through ILoginService with the IBrowser its owner assigns,
 * and exposes one command and one processing status for each flow. Both commands funnel into
 * ProcessOidcRequest, where the shared _isBusy flag lets only one request run at a time. That
 * method maps the SignInResult to a status and calls the optional success callback on Ok. Any
 * exception is logged, shown and tracked (except TaskCanceledException), the optional fail
 * callback runs, and the status goes back to Idle.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Exceptions;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    /// <summary>
    /// T is used only as the logger category and as the source type given to the error handling
    /// service.
    /// </summary>
    public class LoginModel<T> : MvxViewModel where T:BaseViewModel
    {
        private readonly ILoginService _loginService;
        private readonly ILogger<T> _logger;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly Action _onSuccessAction;
        private readonly Action _onFailAction;
        private ProcessingStatus _signInProcessingStatus;
        private ProcessingStatus _registerProcessingStatus;
        /// <summary>
        /// Shared by both flows, so a running sign-in also blocks registration and the other way
        /// round.
        /// </summary>
        private bool _isBusy;

        public LoginModel(ILoginService loginService, 
            ILogger<T> logger, 
            IErrorHandlingService errorHandlingService,
            Action onSuccessAction = null,
            Action onFailAction = null)
        {
            _loginService = loginService;
            _logger = logger;
            _errorHandlingService = errorHandlingService;
            _onSuccessAction = onSuccessAction;
            _onFailAction = onFailAction;
            // CanOidcExecute gates both commands on the same busy flag.
            RegisterCommand = new MvxAsyncCommand(DoRegisterCommand, CanOidcExecute);
            SignInCommand = new MvxAsyncCommand(DoSignInCommand, CanOidcExecute);
        }

        public IMvxAsyncCommand RegisterCommand { get; }
        public IMvxAsyncCommand SignInCommand { get; }
        /// <summary>
        /// Passed unchanged to the login service on every request, so the owner assigns it before a
        /// command runs.
        /// </summary>
        public IBrowser Browser { get; set; }

        private bool CanOidcExecute() => !_isBusy;
        private Task DoRegisterCommand(CancellationToken cancellationToken) =>
            ProcessOidcRequest(OidcType.Register, cancellationToken, Register);
        private Task DoSignInCommand(CancellationToken cancellationToken) =>
            ProcessOidcRequest(OidcType.SignIn, cancellationToken, Login);

        private Task<SignInResult> Register(CancellationToken cancellationToken) =>
            _loginService.RegisterAsync(Browser, cancellationToken);
        private Task<SignInResult> Login(CancellationToken cancellationToken) =>
            _loginService.SignInAsync(Browser, cancellationToken);

        public ProcessingStatus SignInProcessingStatus
        {
            get => _signInProcessingStatus;
            set => SetProperty(ref _signInProcessingStatus, value);
        }

        public ProcessingStatus RegisterProcessingStatus
        {
            get => _registerProcessingStatus;
            set => SetProperty(ref _registerProcessingStatus, value);
        }

        private async Task ProcessOidcRequest(
            OidcType oidcType, 
            CancellationToken cancellationToken, 
            Func<CancellationToken, Task<SignInResult>> oidcAction)
        {
            // A second call made while a request is running returns quietly, without touching any
            // status.
            if (_isBusy)
            {
                return;
            }

            try
            {
                // Set inside the try block so the finally block clears it on every exit path.
                _isBusy = true;
                SetProcessingStatus(oidcType, ProcessingStatus.Processing);
                var result = await oidcAction(cancellationToken);
                // Ok sets OK and runs the success callback; UserCancelled returns to Idle without
                // calling either callback. Any other result sets Error and then throws, and the
                // catch below reports it, runs the fail callback and overwrites Error with Idle,
                // so Error is visible only briefly.
                switch (result)
                {
                    case SignInResult.Ok:
                        SetProcessingStatus(oidcType, ProcessingStatus.OK);
                        _onSuccessAction?.Invoke();
                        break;
                    case SignInResult.UserCancelled:
                        SetProcessingStatus(oidcType, ProcessingStatus.Idle);
                        break;
                    default:
                        SetProcessingStatus(oidcType, ProcessingStatus.Error);
                        throw new SignInErrorException(oidcType);
                }

                // If cancellation was requested, this throws OperationCanceledException and the
                // catch block runs, even after an Ok result whose success callback has already
                // fired.
                cancellationToken.ThrowIfCancellationRequested();
            }
            catch (Exception e)
            {
                HandleSignInException(e, oidcType);
                SetProcessingStatus(oidcType, ProcessingStatus.Idle);
            }
            finally
            {
                _isBusy = false;
            }
        }

        private void HandleSignInException(Exception e, OidcType type)
        {
            // A TaskCanceledException is not logged, shown or tracked, but the fail callback below
            // still runs for it.
            if (e is TaskCanceledException == false)
            {
                // Tags the tracked exception with the flow type, for example "SignIn" or
                // "Register".
                var parameters = new Dictionary<string, string>
                {
                    { "OidcLoginType", type.ToString() }
                };
                _logger.LogError(e, e.Message);
                _errorHandlingService.NotifyUser(e, typeof(T), true);
                _errorHandlingService.TrackHandledException(e, parameters);
            }

            _onFailAction?.Invoke();
        }

        private void SetProcessingStatus(OidcType oidcType, ProcessingStatus status)
        {
            // Any type other than SignIn updates the register status. The two commands here only
            // ever pass SignIn or Register.
            if (oidcType == OidcType.SignIn)
                SignInProcessingStatus = status;
            else
                RegisterProcessingStatus = status;
        }
    }
}

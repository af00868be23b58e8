/*
 * Backs a change-password screen with three text fields, each paired with an error string that the
 * checks below fill with a validation description or clear to empty. The editing-did-end commands
 * check one field as the user leaves it. RequestPasswordChangeCommand reruns every check through
 * Validate and only then sends the current and new passwords to the profile service. A successful
 * change shows a status message and closes the screen, while a server error response is mapped by
 * its codes onto the current- or new-password error. CheckNewPassword reads the current password
 * from _password, so the sameness check depends on the Password binding being set.
 */
using System;
using System.Linq;
using System.Threading;
using Strings=SyvaTro.DrivingRangeApp.Resources.Strings;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Player
{
    public class PlayerChangePasswordViewModel : BasePlayerViewModel
    {
        private readonly IProfileService _profileService;
        private readonly IProgressHudService _progressHudService;
        private readonly IValidationService _validationService;
        /// <summary>
        /// Each field value has a matching error string; an empty error means no message, and every
        /// check clears its error before validating.
        /// </summary>
        private string _password;
        private string _passwordError;
        private string _newPassword;
        private string _newPasswordError;
        private string _newPasswordRepeat;
        private string _newPasswordRepeatError;

        public PlayerChangePasswordViewModel(IMvxNavigationService navigationService,
                                     IQuavitoEventService eventService,
                                     IProfileService profileService,
                                     IProgressHudService progressHudService,
                                     IValidationService validationService,
                                     INavigationFlowService navigationFlowService)
            : base(eventService, navigationService, navigationFlowService)
        {
            _profileService = profileService;
            _progressHudService = progressHudService;
            _validationService = validationService;

            // The editing-did-end commands only validate the value the view passes and show an
            // error; they do not assign the bound properties.
            CurrentPasswordEditingDidEndCommand = new MvxCommand<string>(password =>
            {
                CheckPassword(password);
            });

            NewPasswordEditingDidEndCommand = new MvxCommand<string>(newPassword =>
            {
                CheckNewPassword(newPassword);
            });

            NewPasswordRepeatEditingDidEndCommand = new MvxCommand<string>(newPasswordRepeat =>
            {
                CheckNewPasswordRepeat(newPasswordRepeat);
            });

			// Submitting runs the async request flow, which validates locally before any call to
			// the service.
			RequestPasswordChangeCommand = new MvxAsyncCommand(DoRequestPasswordChange);

            ViewTitle = Strings.ChangePassword;
        }

		public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        public string PasswordError
        {
            get { return _passwordError; }
            set { SetProperty(ref _passwordError, value); }
        }

		public string NewPassword
        {
            get { return _newPassword; }
            set { SetProperty(ref _newPassword, value); }
        }

        public string NewPasswordError
        {
            get { return _newPasswordError; }
            set { SetProperty(ref _newPasswordError, value); }
        }

		public string NewPasswordRepeat
        {
            get { return _newPasswordRepeat; }
            set { SetProperty(ref _newPasswordRepeat, value); }
        }

        public string NewPasswordRepeatError
        {
            get { return _newPasswordRepeatError; }
            set { SetProperty(ref _newPasswordRepeatError, value); }
        }

        public IMvxCommand CurrentPasswordEditingDidEndCommand { get; }
        public IMvxCommand NewPasswordEditingDidEndCommand { get; }
        public IMvxCommand NewPasswordRepeatEditingDidEndCommand { get; }
        public IMvxAsyncCommand RequestPasswordChangeCommand { get; }

		private async Task DoRequestPasswordChange()
		{
			// When local checks fail, the method stops here, so no request is sent and the field
			// errors set by Validate stay visible.
			if (!Validate())
            {
				return;
            }

			// The token cancels the service call after 10 seconds.
			var tokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(10.0));
			try
			{
				var success = await _profileService.ChangePassword(Password, NewPassword, tokenSource.Token);
				// A false result leaves the screen open with no message.
				if (success)
				{
					// The status message is shown with a 5000 value passed to the HUD service,
					// then the screen closes itself.
					await _progressHudService.ShowSuccessWithStatus(Strings.PlayerPasswordChangedSuccessfully, 5000);
					await NavigationService.Close(this);
				}
			}
			catch (Exception e)
			{
				// Only ErrorResponseException is mapped to field errors; any other exception is
				// caught and ends the command with no visible change.
				if (e is Api.Range.Abstractions.Models.ErrorResponseException exception)
				{
					var errors = exception.Response.Errors;

					// The else-if chain sets a single message: the first code in this order found
					// anywhere in the response wins. For example, a response holding both
					// PasswordTooShort and PasswordRequiresDigit shows only the too-short message.
					// PasswordMismatch goes under the current password field; every other code
					// goes under the new password field.
					if (errors.Any(re => re.Code == "PasswordMismatch"))
					{
						PasswordError = Strings.ChangePasswordWrongCurrent;
					}
					else if (errors.Any(re => re.Code == "PasswordTooShort"))
					{
						NewPasswordError = Strings.SignupErrorPasswordTooShort;
					}
					else if (errors.Any(re => re.Code == "PasswordRequiresUpper"))
					{
						NewPasswordError = Strings.SignupErrorPasswordRequiresUpper;
					}
					else if (errors.Any(re => re.Code == "PasswordRequiresLower"))
					{
						NewPasswordError = Strings.SignupErrorPasswordRequiresLower;
					}
					else if (errors.Any(re => re.Code == "PasswordRequiresDigit"))
					{
						NewPasswordError = Strings.SignupErrorPasswordRequiresDigit;
					}
					else if (errors.Any(re => re.Code == "PasswordRequiresNonAlphanumeric"))
					{
						NewPasswordError = Strings.SignupErrorPasswordRequiresNonAlphanumeric;
					}
					else if (errors.Any(re => re.Code == "PasswordRequiresNonBlankCharacters"))
					{
						NewPasswordError = Strings.SignupErrorPasswordRequiresNonBlancCharacters;
					}
				}
			}
		}

		/// <summary>
		/// All three checks run before their results are combined, so each field shows its own
		/// error at once instead of stopping at the first failure. The match check runs only after
		/// all three pass.
		/// </summary>
		private bool Validate()
		{
			var isPasswordCheckValid = CheckPassword(Password);
			var isNewPasswordCheckValid = CheckNewPassword(NewPassword);
			var isNewPasswordRepeatCheckValid = CheckNewPasswordRepeat(NewPasswordRepeat);

			if (!isPasswordCheckValid || !isNewPasswordCheckValid || !isNewPasswordRepeatCheckValid)
			{
				return false;
			}

			return ComparePasswords(NewPassword, NewPasswordRepeat);
        }

        /// <summary>
        /// Clears the repeat error, then sets it to the no-match message when AreSame reports the
        /// two values invalid.
        /// </summary>
        private bool ComparePasswords(string newPassword, string newPasswordRepeat)
        {
            NewPasswordRepeatError = string.Empty;

            var validationResult = _validationService.AreSame(newPassword, newPasswordRepeat, Strings.ChangePasswordNoMatch);

            if (!validationResult.IsValid)
            {
                ShowNewPasswordRepeatValidation(validationResult);
				return validationResult.IsValid;
			}

			return true;
        }

        /// <summary>
        /// The emptiness test uses the passed value, but the match test reads the NewPassword and
        /// NewPasswordRepeat properties. It is skipped while either is empty, so an empty new
        /// password lets a non-empty repeat pass this check.
        /// </summary>
        private bool CheckNewPasswordRepeat(string newPasswordRepeat)
        {
            NewPasswordRepeatError = string.Empty;

            var validationResult = _validationService.NotEmpty(newPasswordRepeat, Strings.ChangePasswordMissingNewPasswordRepeat);

			if (!validationResult.IsValid)
			{
				ShowNewPasswordRepeatValidation(validationResult);
				return validationResult.IsValid;
			}

            if (!string.IsNullOrEmpty(NewPassword) && !string.IsNullOrEmpty(NewPasswordRepeat))
            {
                validationResult = _validationService.AreSame(NewPassword, NewPasswordRepeat, Strings.ChangePasswordNoMatch);

                if (!validationResult.IsValid)
                {
                    ShowNewPasswordRepeatValidation(validationResult);
					return validationResult.IsValid;
				}
            }

			return true;
        }

        private void ShowNewPasswordRepeatValidation(ValidationResult validationResult)
        {
            NewPasswordRepeatError = validationResult.Description;
        }

        /// <summary>
        /// Runs the checks in a fixed order and shows only the first failure's description. For
        /// example, "abc" passes the empty and sameness checks but fails the six-character minimum,
        /// so the uppercase and space checks are never reached. Lowercase, digit and
        /// non-alphanumeric rules are not checked here; they surface only through server error
        /// codes.
        /// </summary>
        private bool CheckNewPassword(string newPassword)
        {
            NewPasswordError = string.Empty;

            var validationResult = _validationService.NotEmpty(newPassword, Strings.ChangePasswordMissingNewPassword);

            if (!validationResult.IsValid)
            {
                ShowNewPasswordValidation(validationResult);
				return validationResult.IsValid;
			}

            // Compares against the current password stored in _password rather than a parameter.
            validationResult = _validationService.AreNotSame(_password, newPassword, Strings.ChangePasswordNewCantBeSameAsOld);

			if (!validationResult.IsValid)
			{
				ShowNewPasswordValidation(validationResult);
				return validationResult.IsValid;
			}

            validationResult = _validationService.MinimumLength(newPassword, 6, Strings.SignupErrorPasswordTooShort);

			if (!validationResult.IsValid)
			{
				ShowNewPasswordValidation(validationResult);
				return validationResult.IsValid;
			}

			validationResult = _validationService.ContainsUppercase(newPassword, Strings.SignupErrorPasswordRequiresUpper);

			if (!validationResult.IsValid)
			{
				ShowNewPasswordValidation(validationResult);
				return validationResult.IsValid;
			}

			validationResult = _validationService.ContainsNoSpaces(newPassword, Strings.SignupErrorPasswordRequiresNonBlancCharacters);

			if (!validationResult.IsValid)
			{
				ShowNewPasswordValidation(validationResult);
				return validationResult.IsValid;
			}

			return true;
        }

        private void ShowNewPasswordValidation(ValidationResult validationResult)
        {
            NewPasswordError = validationResult.Description;
        }

        /// <summary>
        /// The current password is only checked for being non-empty; whether it is correct is known
        /// only from the server's PasswordMismatch code.
        /// </summary>
        private bool CheckPassword(string password)
        {
            PasswordError = string.Empty;

            var validationResult = _validationService.NotEmpty(password, Strings.ChangePasswordMissingPassword);

            if (!validationResult.IsValid)
            {
                ShowPasswordValidation(validationResult);
				return validationResult.IsValid;
            }

			return true;
        }

        private void ShowPasswordValidation(ValidationResult validationResult)
        {
            PasswordError = validationResult.Description;
        }		
	}
}

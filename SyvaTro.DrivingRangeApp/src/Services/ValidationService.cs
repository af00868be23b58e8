/*
 * Runs single checks on user input and wraps each pass or fail in a ValidationResult that carries
 * the caller's description text. Most checks run locally. Email format is checked by the platform
 * helper, and username uniqueness is checked by the profile service under a time limit.
 * CheckPlayerName runs several checks in order and stops at the first failure, returning that
 * check's description. A success carries no description.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class ValidationService : IValidationService
    {
        private readonly IProfileService _profileService;
        private readonly IPlatformHelperService _platformHelperService;

        public ValidationService(IProfileService profileService, IPlatformHelperService platformHelperService)
        {
            _profileService = profileService;
            _platformHelperService = platformHelperService;
        }

        public ValidationResult IsValidEmail(string input, string description) => new ValidationResult(_platformHelperService.IsValidEmail(input), description);

        public ValidationResult NotEmpty(string input, string description) => new ValidationResult(!string.IsNullOrWhiteSpace(input), description);

        /// <summary>
        /// Asks the profile service whether the name is free and cancels the request after 10
        /// seconds. A timeout or any other exception counts as not valid and is not passed on to
        /// the caller.
        /// </summary>
        public async Task<ValidationResult> UsernameUniqueness(string input, string description)
        {
            try
            {
                var cancellationTokenSource = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(10));
                var valid = await _profileService.CheckUniqueness(input, cancellationTokenSource.Token).ConfigureAwait(false);
                return new ValidationResult(valid, description);
            }
            catch (Exception)
            {
                return new ValidationResult(false, description);
            }
        }

        /// <summary>
        /// Like the character checks below, this reads input directly, so input must not be null.
        /// For example, "ab" with a minimum of 3 fails.
        /// </summary>
        public ValidationResult MinimumLength(string input, int minimumLength, string description) => new ValidationResult(input.Length >= minimumLength, description);

        public ValidationResult ContainsUppercase(string input, string description) => new ValidationResult(input.Any(char.IsUpper), description);

        public ValidationResult ContainsLowercase(string input, string description) => new ValidationResult(input.Any(char.IsLower), description);

        /// <summary>
        /// The comparison uses the invariant culture. Null and empty are also treated as equal, so
        /// null against "" passes even though string.Equals alone would reject it.
        /// </summary>
        public ValidationResult AreSame(string input, string compare, string description) => new ValidationResult(string.Equals(input, compare, StringComparison.InvariantCulture) || (string.IsNullOrEmpty(input) && string.IsNullOrEmpty(compare)), description);

        /// <summary>
        /// Unlike AreSame, null against "" counts as different here, so the result is valid.
        /// </summary>
        public ValidationResult AreNotSame(string input, string compare, string description) => new ValidationResult(!string.Equals(input, compare, StringComparison.InvariantCulture), description);

        /// <summary>
        /// An empty string passes, because All returns true when there are no characters.
        /// </summary>
        public ValidationResult ContainsNoSpaces(string input, string description) => new ValidationResult(input.All(c => !char.IsWhiteSpace(c)), description);

        /// <summary>
        /// Any character that is not a letter or digit counts, including spaces and punctuation.
        /// </summary>
        public ValidationResult ContainsNonAlphanumeric(string input, string description) => new ValidationResult(input.Any(c => !char.IsLetterOrDigit(c)), description);

        /// <summary>
        /// The local checks run before the remote one, so an empty or too-short name never reaches
        /// the profile service. The compare argument is used only when checkUniqueness is true.
        /// </summary>
        public async Task<ValidationResult> CheckPlayerName(string input, string compare, bool checkUniqueness)
        {
            var result = NotEmpty(input, Strings.SignupMissingUsername);
            if (!result.IsValid)
            {
                return new ValidationResult(false, result.Description);
            }

            // "Al" fails with the length error, while "Ali" moves on to the next check.
            result = MinimumLength(input, 3, Strings.PlayerEditProfileUsernameLengthError);
            if (!result.IsValid)
            {
                return new ValidationResult(false, result.Description);
            }

            if (checkUniqueness)
            {
                result = await UsernameUniqueness(input, Strings.PlayerEditProfileUsernameAlreadyTakenError);

                if (!result.IsValid)
                {
                    return new ValidationResult(false, result.Description);
                }

                result = AreSame(input, compare, string.Empty);
                if (result.IsValid)
                {
                    // Eventhough label isnt updated because the name is the same, we want to report this as valid so we didnt touch the button inbetween name updated and save
                    return new ValidationResult(true, null);
                }
            }

            return new ValidationResult(true, null);
        }
    }
}

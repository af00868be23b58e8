/*
 * Declares checks on string input, each of which returns a ValidationResult, and most of which
 * take a description argument. The username uniqueness check and the player name check are
 * asynchronous. CheckPlayerName takes a compare string and a checkUniqueness flag instead of a
 * description.
 */
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Models;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IValidationService
    {
        ValidationResult IsValidEmail(string input, string description);

        ValidationResult NotEmpty(string input, string description);

        Task<ValidationResult> UsernameUniqueness(string input, string description);

        /// <summary>
        /// minimumLength must be passed explicitly; the interface gives it no default.
        /// </summary>
        ValidationResult MinimumLength(string input, int minimumLength, string description);

        ValidationResult ContainsUppercase(string input, string description);

        ValidationResult ContainsLowercase(string input, string description);

        ValidationResult ContainsNoSpaces(string input, string description);

        ValidationResult ContainsNonAlphanumeric(string input, string description);

        ValidationResult AreSame(string input, string compare, string description);

        ValidationResult AreNotSame(string input, string compare, string description);

        Task<ValidationResult> CheckPlayerName(string input, string compare, bool checkUniqueness);
    }
}

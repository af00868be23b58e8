/*
 * Account contract layered on the base client. It covers reading and saving a profile, signing up,
 * fetching password rules and checking username uniqueness. It also handles uploading or removing
 * a profile picture, resetting or changing a password, changing an email address, reading the
 * OpenID configuration, and listing, editing, adding or grouping consents. Most methods default
 * apiVersion to null; RemoveProfilePicture alone defaults it to "1.0".
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Facility;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ICloudLogin : IBaseClient, ILoginApi
    {
        Task<Profile> GetProfileAsync(
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        Task<Profile> SaveProfileAsync(
            Profile profile,
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        /// <summary>
        /// Signup, the username uniqueness check and the password and email changes report their
        /// outcome only as a bool.
        /// </summary>
        Task<bool> SignupAsync(
            SignupProfile profile,
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        Task<PasswordRules> GetPasswordRulesAsync(
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        Task<bool> CheckUsernameUniquenessAsync(
            string username,
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        /// <summary>
        /// Takes the picture as a raw Stream and returns a ProfilePictureResponse.
        /// </summary>
        Task<ProfilePictureResponse> UploadProfilePicture(
            Stream stream,
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        Task<bool> ResetPasswordAsync(
            ResetPassword request,
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        Task<bool> ChangePasswordAsync(
            ChangePassword request,
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        Task<bool> ChangeEmailAddressAsync(
            ChangeEmailAddress request,
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        Task<OpenIdConfiguration> GetOpenIdConfigurationAsync(
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        /// <summary>
        /// Returns a PaginatedResponse but takes no page or page size arguments.
        /// </summary>
        Task<PaginatedResponse<AccountConsent>> GetConsentsAsync(
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        Task<AccountConsent> EditConsentAsync(
            AccountConsent consent,
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        /// <summary>
        /// Adding a consent starts from a FacilityConsent plus an accepted flag and yields an
        /// AccountConsent, the type that EditConsentAsync takes.
        /// </summary>
        Task<AccountConsent> AddConsentAsync(
            FacilityConsent consent,
            bool accepted,
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        Task<IEnumerable<AccountPartner>> GetGroupedConsentsAsync(
            CancellationToken cancellationToken = default,
            string apiVersion = null);

        Task RemoveProfilePicture(CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}

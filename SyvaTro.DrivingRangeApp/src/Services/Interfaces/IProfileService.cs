using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.DrivingRangeApp.Models.Settings;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Account profile, consents and partners for the signed-in player, reached through CloudApi.
    /// </summary>
    public interface IProfileService
    {
        ICloudClient CloudApi { get; }

        /// <summary>
        /// Get profile from settings service. Wont call API.
        /// </summary>
        /// <returns>Profile setting</returns>
        SettingsProfile Profile { get; }

        /// <summary>
        /// Get Handicap
        /// </summary>
        Handicap Handicap { get; }

        SystemVersion SystemVersion { get; }

        /// <summary>
        /// True when the account runs on a temporary token and the player should be warned about
        /// it.
        /// </summary>
        bool TemporaryAccountWarning { get; }

        /// <summary>
        /// Initialization of profile service with explicit sign-on.
        /// Call API and then initialize.
        /// </summary>
        MvxNotifyTask InitializeTask { get; }

        /// <summary>
        /// Calls the API before any initialization, unlike InitializeAsync.
        /// </summary>
        Task ConnectAsync(CancellationToken cancellationToken = default);

        Task InitializeAsync(CancellationToken cancellationToken = default);

        Task ResetPasswordAsync(ResetPassword request, CancellationToken cancellationToken = default);

        /// <summary>
        /// changes password for user
        /// </summary>
        Task<bool> ChangePassword(string currentPassword, string newPassword, CancellationToken cancellationToken = default);

        /// <summary>
        /// Save the profile that is sent in parameter
        /// after doing it, it is saving the profile.
        /// </summary>
        Task<bool> SaveProfileAsync(Profile profile, CancellationToken cancellationToken = default);

        /// <summary>
        /// Change email address for user
        /// </summary>
        Task<bool> ChangeEmailAsync(ChangeEmailAddress request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Upload user profile file
        /// </summary>
        Task UploadProfilePictureAsync(Stream imageStream, CancellationToken cancellationToken = default);

        /// <summary>
        /// Remove user profile picture
        /// </summary>
        Task RemoveProfilePictureAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Checks whether the username is still free on the backend before it is saved.
        /// </summary>
        Task<bool> CheckUniqueness(string username, CancellationToken cancellationToken = default);

        /// <summary>
        /// getProfilePicture also fetches the picture; clearPicture drops the cached one.
        /// </summary>
        Task UpdateProfile(bool getProfilePicture = false, bool clearPicture = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates only the local copy of the profile and sends nothing to the API.
        /// </summary>
        void UpdateLocalProfile(Profile profile);

        void ClearAccountStats();

        /// <summary>
        /// Checked per partner, since each partner can have its own required consents.
        /// </summary>
        Task<bool> HasAcceptedMandatoryConsents(string partnerId, CancellationToken cancellationToken = default);

        Task AcceptConsents(IEnumerable<AccountConsent> consents, CancellationToken cancellationToken = default);

        /// <summary>
        /// With throwOnTimeout false, a timeout does not throw; set it true to surface the timeout
        /// to the caller.
        /// </summary>
        Task<IEnumerable<AccountPartner>> GetAccountPartners(CancellationToken cancellationToken = default, bool throwOnTimeout = false);

        Task<AccountConsent> AcceptConsent(AccountConsent consent, CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the other members this has no default token, so callers must pass one.
        /// </summary>
        Task DenyConsents(CancellationToken cancellationToken);        
    }
}

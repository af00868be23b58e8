namespace SyvaTro.DrivingRangeApp.Models.Friends
{
    /// <summary>
    /// Represents the state of the chosen friend's profile.
    /// </summary>
    public record FriendsProfileState
    {
        /// <summary>
        /// Occurs when the friend's profile is loading.
        /// </summary>
        /// <param name="IsLoading">Indicates whether the chosen friend's profile is being loaded.</param>
        public sealed record Loading(bool IsLoading) : FriendsProfileState;

        /// <summary>
        /// Occurs when the friend's profile is loaded.
        /// </summary>
        /// <param name="Friend">Represents the chosen friend.</param>
        /// <param name="Description">Represents the chosen friend's description.</param>
        /// <param name="PositiveButtonText">Represents the text for the positive button.</param>
        /// <param name="NegativeButtonText">Represents the text for the negative button.</param>
        /// <param name="TermsConsentText">Represents the text for the terms consent.</param>
        public sealed record ProfileState(Friend Friend, string Description, string PositiveButtonText, string NegativeButtonText, string? TermsConsentText = null) : FriendsProfileState;
    }
}

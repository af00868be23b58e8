using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Models.Friends
{
    /// <summary>
    /// Represents the state of the friends search.
    /// </summary>
    public record FriendsSearchState
    {
        /// <summary>
        /// Occurs when the friends search is loading.
        /// </summary>
        /// <param name="IsLoading">Indicates whether the friends search is loading.</param>
        public sealed record Loading(bool IsLoading) : FriendsSearchState;

        /// <summary>
        /// Occurs when the friends search is done.
        /// </summary>
        /// <param name="Friends">Represents the friends that the app user has found.</param>
        public sealed record Success(IEnumerable<Friend> Friends) : FriendsSearchState;

        /// <summary>
        /// Occurs when the friends search has feedback to show.
        /// </summary>
        /// <param name="Illustration">Represents the illustration for the feedback.</param>
        /// <param name="Title">Represents the title of the feedback.</param>
        /// <param name="Message">Represents the message of the feedback.</param>
        public sealed record Feedback(string Illustration, string Title, string Message) : FriendsSearchState;
    }
}

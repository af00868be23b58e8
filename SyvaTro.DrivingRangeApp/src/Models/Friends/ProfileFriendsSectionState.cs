/*
 * Holds a profile's friends section: title, text, a requests flag and optional images.
 */
#region


#endregion

namespace SyvaTro.DrivingRangeApp.Models.Friends;

public record ProfileFriendsSectionState(string Title, string Text, bool HasRequests, string[]? Images);

/*
 * Models friends screen states as records (loading, feedback and a friends list), each with a
 * toolbar title.
 */
#region

using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Resources;

#endregion

namespace SyvaTro.DrivingRangeApp.Models.Friends;

public record FriendsState(string? ToolbarText = null)
{
    /// <summary>
    /// A null title falls back to the friends tab title; Loading never passes one, so it always
    /// shows that title.
    /// </summary>
    public string ToolbarText { get; } = ToolbarText ?? Strings.FriendsTabTitle;

    public sealed record Loading(bool IsLoading) : FriendsState;

    public sealed record FeedbackState(string Illustration, string Title, string Message, string? ToolbarText = null) : FriendsState(ToolbarText);

    public sealed record FriendsListState(IEnumerable<FriendsSection> FriendsSections, string? ToolbarText = null)
        : FriendsState(ToolbarText);
}

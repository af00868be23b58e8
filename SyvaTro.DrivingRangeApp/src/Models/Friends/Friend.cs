/*
 * Immutable friend entry with identifiers, display text, image and status; optional fields default
 * to null or false.
 */
using SyvaTro.Api.Range.Gql.Models;

namespace SyvaTro.DrivingRangeApp.Models.Friends;

public record Friend(string Id, string FriendshipId, string Title, string Subtitle, string ImageUrl,
    FriendsStatus FriendStatus, string DisclosureText = null, bool HasOthers = false, bool IsNew = false);

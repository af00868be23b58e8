/*
 * Maps GraphQL friends data to the app's presentation models. People, or a person with a
 * friendship, become a Friend; a friendship status becomes a Section; and a profile-friends
 * summary becomes a ProfileFriendsSectionState. Every Friend overload builds its title with
 * GetTitle and uses "ic_friends_avatar" when the picture is null.
 */
using Friend = SyvaTro.DrivingRangeApp.Models.Friends.Friend;
using People = SyvaTro.Api.Range.Gql.Models.People;
using Section = SyvaTro.DrivingRangeApp.Models.Friends.Section;
using FriendshipModel = SyvaTro.Api.Range.Gql.Models.Friendship;
using PersonInfo = SyvaTro.Api.Range.Gql.Models.PersonInfo;
using FriendsStatus = SyvaTro.Api.Range.Gql.Models.FriendsStatus;
using GraphQL.Client.Abstractions.Utilities;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models.Friends;
using System.Collections.Generic;
using System.Linq;
using System;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Mappers
{
    public static class FriendsMapper
    {
        /// <summary>
        /// people.Person must be non-null. A missing FriendshipInfo gives a null friendship id and
        /// the default FriendsStatus value.
        /// </summary>
        public static Friend RemoteToPresentation(People people)
        {
            var title = GetTitle(people.Person);
            return new
            (
                people.Person.Id,
                people.FriendshipInfo?.Id,
                title,
                people.Person.PlayerName,
                people.Person.Picture ?? "ic_friends_avatar",
                people.FriendshipInfo?.Status ?? default
            );
        }

        /// <summary>
        /// Same mapping as above, plus the disclosure text and the hasOthers flag passed through.
        /// </summary>
        public static Friend RemoteToPresentation(People people, string disclosureText, bool hasOthers)
        {
            var title = GetTitle(people.Person);
            return new
            (
                people.Person.Id,
                people.FriendshipInfo?.Id,
                title,
                people.Person.PlayerName,
                people.Person.Picture ?? "ic_friends_avatar",
                people.FriendshipInfo?.Status ?? default,
                disclosureText,
                hasOthers
            );
        }

        /// <summary>
        /// Both arguments are dereferenced directly, so the friendship must be non-null here,
        /// unlike the People overloads.
        /// </summary>
        public static Friend RemoteToPresentation(PersonInfo personInfo, FriendshipModel friendship)
        {
            var title = GetTitle(personInfo);
            return new
            (
                personInfo.Id,
                friendship.Id,
                title,
                personInfo.PlayerName,
                personInfo.Picture ?? "ic_friends_avatar",
                friendship.Status
            );
        }

        public static Friend RemoteToPresentation(PersonInfo personInfo, FriendshipModel friendship,
            string disclosureText, bool hasOthers)
        {
            var title = GetTitle(personInfo);
            return new
            (
                personInfo.Id,
                friendship.Id,
                title,
                personInfo.PlayerName,
                personInfo.Picture ?? "ic_friends_avatar",
                friendship.Status,
                disclosureText,
                hasOthers
            );
        }

        public static Section RemoteToPresentation(FriendsStatus status)
        {
            // PendingSent, Sent and Received all share the requests title but keep their own
            // status in the Section. Any other status throws.
            string sectionTitle = status switch
            {
                FriendsStatus.Added => Strings.FriendsTabTitle.ToPascalCase(),
                FriendsStatus.PendingSent => Strings.Friends_Requests,
                FriendsStatus.Sent => Strings.Friends_Requests,
                FriendsStatus.Received => Strings.Friends_Requests,
                FriendsStatus.RecentlyPlayed => Strings.Friends_Recently_Played,
                _ => throw new ArgumentOutOfRangeException(nameof(status), status, null)
            };

            return new Section(sectionTitle, status);
        }

        public static ProfileFriendsSectionState RemoteToPresentation(
            Api.Range.Gql.Models.ProfileFriends profileFriends)
        {
            // Received is counted as requests and Accepted as friends. Both arrays must be
            // non-null.
            var requestsLength = profileFriends.Received.Length;
            var friendsLength = profileFriends.Accepted.Length;
            // The friends summary is used only when there are no requests and at least one friend.
            // For example, 0 received and 5 accepted gives the friends text with count 5. 2
            // received and 5 accepted gives the requests text with count 2, and 0 and 0 gives the
            // requests text with count 0.
            var sectionTitle = (requestsLength == 0 && friendsLength > 0)
                ? Strings.PlayerProfile_Friends_Summary.TranslateFormat(friendsLength, new[] { "count", $"{friendsLength}" })
                : Strings.PlayerProfile_FriendRequests_Summary.TranslateFormat(requestsLength,
                    new[] { "count", $"{requestsLength}" });

            IEnumerable<string> imagesList = null;
            // Images come from received requests when any exist, otherwise from accepted friends.
            // With neither, the state gets a null image array.
            if (requestsLength > 0)
            {
                imagesList = GetFriendsImagesList(profileFriends.Received);
            }
            else if (friendsLength > 0)
            {
                imagesList = GetFriendsImagesList(profileFriends.Accepted);
            }
            
            // The third argument is true whenever at least one request was received.
            return new ProfileFriendsSectionState(Strings.FriendsTabTitle.ToUpper (),
                sectionTitle, requestsLength > 0, imagesList!=null? imagesList.ToArray() : null);
        }

        /// <summary>
        /// Reads the picture from each friendship's first People entry. Descending order on "has a
        /// picture" puts pictures before nulls, and ThenBy then sorts the pictures as strings. Only
        /// the first four are kept, and nulls become the placeholder. For example, pictures [null,
        /// "b", "a"] give "a", "b", "ic_friends_avatar".
        /// </summary>
        private static IEnumerable<string> GetFriendsImagesList(IEnumerable<Api.Range.Gql.Models.Friendship> friendships)
        {
            return friendships
                .OrderByDescending(friendship => friendship.People[0].Person.Picture !=null )
                .ThenBy(friendship => friendship.People[0].Person.Picture)
                .Take(4).Select(friendship =>
                    friendship.People[0].Person.Picture ?? "ic_friends_avatar");
        }

        /// <summary>
        /// If either name is present, the two are joined with a space, and a null part concatenates
        /// as empty. For example, FirstName "Ann" with LastName null gives "Ann ". When both names
        /// are empty, PlayerName is used.
        /// </summary>
        private static string GetTitle(PersonInfo personInfo)
        {
            if (!personInfo.FirstName.IsNullOrEmpty() || !personInfo.LastName.IsNullOrEmpty())
            {
                return personInfo.FirstName + " " + personInfo.LastName;
            }

            return personInfo.PlayerName;
        }
    }
}

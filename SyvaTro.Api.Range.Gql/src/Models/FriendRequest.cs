/*
 * Shapes the reply to a friend request: the friend object holds accept, decline and cancel
 * results, each carrying a FriendsStatus. C# names differ from the JSON keys, such as Statuses for
 * friend.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql.Models
{
    public class FriendRequest
    {
        [JsonProperty("friend")]
        public FriendshipStatuses Statuses { get; set; }
    }

    public class FriendshipStatuses
    {
        [JsonProperty("accept")]
        public FriendshipStatus Accept { get; set; }

        [JsonProperty("decline")]
        public FriendshipStatus Decline { get; set; }

        [JsonProperty("cancel")]
        public FriendshipStatus Cancel { get; set; }
    }

    public class FriendshipStatus
    {
        [JsonProperty("status")]
        public FriendsStatus Status { get; set; }
    }
}

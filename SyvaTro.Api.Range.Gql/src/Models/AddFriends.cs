/*
 * Wraps the addFriend result under friends, exposing its Friendship as FriendsStatus.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql.Models
{
	public class AddFriends
	{
		[JsonProperty("friends")]
		public AddFriend Friends { get; set; }
	}

	public class AddFriend
	{
		[JsonProperty("addFriend")]
		public Friendship FriendsStatus { get; set; }
	}
}

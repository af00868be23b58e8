/*
 * Maps the friends listing: Persons groups friendships into accepted, sent and received, plus the
 * people the player has played with. Each Friendship holds an id, a status and a People array.
 * Each People pairs a PersonInfo with a FriendshipInfo.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql.Models
{
	public class Persons
	{
		[JsonProperty("friends")]
		public Friendships MyFriends { get; set; }

		[JsonProperty("playedWith")]
		public People[] PlayedWith { get; set; }
	}

	public class Friendships
	{
		[JsonProperty("accepted")]
		public Friendship[] Accepted { get; set; }
		[JsonProperty("sent")]
		public Friendship[] Sent { get; set; }
		[JsonProperty("received")]
		public Friendship[] Received { get; set; }
	}

	public class Friendship
	{
		[JsonProperty("id")]
		public string Id { get; set; }
		[JsonProperty("status")]
		public FriendsStatus Status { get; set; }
		[JsonProperty("friends")]
		public People[] People { get; set; }
	}

	public class People
	{
		[JsonProperty("friend")]
		public FriendshipInfo FriendshipInfo { get; set; }
		[JsonProperty("person")]
		public PersonInfo Person { get; set; }
	}

	public class PersonInfo
	{
		[JsonProperty("id")]
		public string Id { get; set; }
		[JsonProperty("email")]
		public string Email { get; set; }
		[JsonProperty("firstName")]
		public string FirstName { get; set; }
		[JsonProperty("lastName")]
		public string LastName { get; set; }
		[JsonProperty("playerName")]
		public string PlayerName { get; set; }
		[JsonProperty("picture")]
		public string Picture { get; set; }
		[JsonProperty("fullName")]
		public string FullName { get; set; }
	}

	public class FriendshipInfo
	{
		[JsonProperty("id")]
		public string Id { get; set; }
		[JsonProperty("status")]
		public FriendsStatus Status { get; set; }
		/// <summary>
		/// Unlike the DateTimeOffset fields in ProfileStats and RemoteTournaments, this is a
		/// DateTime, which keeps no offset of its own.
		/// </summary>
		[JsonProperty("createdAt")]
		public System.DateTime CreatedAt { get; set; }

	}
}

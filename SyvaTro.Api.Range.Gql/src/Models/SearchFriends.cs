/*
 * Unwraps search results through friends, then persons, then items, ending in a People array.
 */
using Newtonsoft.Json;
using System;

namespace SyvaTro.Api.Range.Gql.Models
{
	public class SearchFriends
	{
		[JsonProperty("friends")]
		public SearchFriendships Friends { get; set; }
	}

	public class SearchFriendships
	{
		[JsonProperty("persons")]
		public SearchItems SearchItems { get; set; }
	}

	public class SearchItems
	{
		[JsonProperty("items")]
		public People[] People { get; set; }
	}
}

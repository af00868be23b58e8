/*
 * Maps a player's friend-search and privacy consent flags from JSON. FriendsConsents holds all
 * eight booleans. AllowSearchConsents holds the three search flags, and each smaller class holds a
 * single flag. They share their JSON keys, so a single-change result maps onto the matching
 * FriendsConsents field.
 */
using Newtonsoft.Json;


namespace SyvaTro.Api.Range.Gql.Models
{
	public class FriendsConsents
	{
		/// <summary>
		/// The three search flags read as a choice among anyone, played-with players or nobody.
		/// Nothing here forces exactly one of them to be true, and a missing key leaves false.
		/// </summary>
		[JsonProperty("searchAnyone")]
		public bool SearchAnyone { get; set; }

		[JsonProperty("searchPlayed")]
		public bool SearchPlayed { get; set; }

		[JsonProperty("searchNobody")]
		public bool SearchNobody { get; set; }

		[JsonProperty("sharePlayedRounds")]
		public bool SharePlayedRounds { get; set; }


		[JsonProperty("showPicture")]
		public bool ShowPicture { get; set; }

		[JsonProperty("showEmail")]
		public bool ShowEmail { get; set; }

		[JsonProperty("showFullNameForFriends")]
		public bool ShowFullNameForFriends { get; set; }

		[JsonProperty("showFullNameForTournaments")]
		public bool ShowFullNameForTournaments { get; set; }

	}

	public class AllowSearchConsents
	{
		[JsonProperty("searchAnyone")]
		public bool SearchAnyone { get; set; }

		[JsonProperty("searchPlayed")]
		public bool SearchPlayed { get; set; }

		[JsonProperty("searchNobody")]
		public bool SearchNobody { get; set; }
	}

	public class ShowEmailConsent
	{
		[JsonProperty("showEmail")]
		public bool ShowEmail { get; set; }
	}

	public class ShowFullNameFriendsConsent
	{
		[JsonProperty("showFullNameForFriends")]
		public bool ShowFullNameForFriends { get; set; }
	}

	public class ShowFullNameTournamentsConsent
	{
		[JsonProperty("showFullNameForTournaments")]
		public bool ShowFullNameForTournaments { get; set; }
	}

	public class ShowPictureConsent
	{
		[JsonProperty("showPicture")]
		public bool ShowPicture { get; set; }
	}

	public class SharePlayedRoundsConsent
	{
		[JsonProperty("sharePlayedRounds")]
		public bool SharePlayedRounds { get; set; }
	}
}

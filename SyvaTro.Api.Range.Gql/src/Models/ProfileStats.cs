/*
 * Maps the profile statistics reply: the gross score of each past scorecard, per-round stat
 * elements, accepted and received friendships, and the consent flags under the JSON key profile.
 * Each StatElement splits gross score by par 3, 4 and 5 with matching hole counts. It also links a
 * Course and a ScorecardStat with drive and fairway numbers.
 */
using Newtonsoft.Json;
using System;

namespace SyvaTro.Api.Range.Gql.Models
{
	public class ProfileStats
	{
		[JsonProperty("scorecards")]
		public HistoryScorecard[] Scorecards { get; set; }

		[JsonProperty("stat")]
		public StatElement[] Stat { get; set; }

		[JsonProperty("friends")]
		public ProfileFriends Friends { get; set; }

		[JsonProperty("profile")]
		public FriendsConsents FriendsConsents { get; set; }
	}

	public class ProfileFriends
	{
		[JsonProperty("accepted")]
		public Friendship[] Accepted { get; set; }

		[JsonProperty("received")]
		public Friendship[] Received { get; set; }
	}

	public class HistoryScorecard
	{
		[JsonProperty("grossScore")]
		public long GrossScore { get; set; }
	}

	public class StatElement
	{
		[JsonProperty("par3GrossScore")]
		public long Par3GrossScore { get; set; }

		[JsonProperty("par3Count")]
		public long Par3Count { get; set; }

		[JsonProperty("par4GrossScore")]
		public long Par4GrossScore { get; set; }

		[JsonProperty("par4Count")]
		public long Par4Count { get; set; }

		[JsonProperty("par5GrossScore")]
		public long Par5GrossScore { get; set; }

		[JsonProperty("par5Count")]
		public long Par5Count { get; set; }

		[JsonProperty("stat")]
		public ScorecardStat Stat { get; set; }

		[JsonProperty("course")]
		public Course Course { get; set; }

		[JsonProperty("numberOfHolesPlayed")]
		public long NumberOfHolesPlayed { get; set; }

		[JsonProperty("createdAt")]
		public DateTimeOffset CreatedAt { get; set; }
	}

	public class Course
	{
		[JsonProperty("displayName")]
		public string DisplayName { get; set; }
	}

	public class ScorecardStat
	{
		[JsonProperty("driveTotal")]
		public double DriveTotal { get; set; }

		[JsonProperty("driveCount")]
		public long DriveCount { get; set; }

		/// <summary>
		/// DriveAverage and DriveMax are nullable, unlike DriveTotal and DriveCount. A round
		/// without drives can therefore carry null here while the totals read zero.
		/// </summary>
		[JsonProperty("driveAverage")]
		public double? DriveAverage { get; set; }

		[JsonProperty("driveMax")]
		public double? DriveMax { get; set; }

		[JsonProperty("fairwayHitFairway")]
		public long FairwayHitFairway { get; set; }

		[JsonProperty("fairwayHitLeft")]
		public long FairwayHitLeft { get; set; }

		[JsonProperty("fairwayHitRight")]
		public long FairwayHitRight { get; set; }

		/// <summary>
		/// GreenInRegulation is also nullable, so null stays distinct from a count of zero.
		/// </summary>
		[JsonProperty("greenInRegulation")]
		public long? GreenInRegulation { get; set; }
	}
}

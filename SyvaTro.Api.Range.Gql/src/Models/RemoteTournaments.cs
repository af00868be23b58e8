/*
 * Maps tournament data: RemoteTournaments wraps an items array. Each RemoteTournament carries
 * dates, sponsors, products, an accepted count, a game type, an invitation and rounds. Each Round
 * nests a course with image, tee, difficulty and lighting, plus settings with a default tee and
 * game settings. Several of these arrive as plain strings, not enums.
 */
using Newtonsoft.Json;
using System;

namespace SyvaTro.Api.Range.Gql.Models
{
	public class RemoteTournaments
	{
		[JsonProperty("items")]
		public RemoteTournament[] Items { get; set; }
	}

	public class RemoteTournament
	{
		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("isFeatured")]
		public bool IsFeatured { get; set; }

		[JsonProperty("availability")]
		public string Availability { get; set; }

		/// <summary>
		/// BackgroundImage and Image.Url are typed as Uri, while Sponsor.LogoUri stays a plain
		/// string.
		/// </summary>
		[JsonProperty("backgroundImage")]
		public Uri BackgroundImage { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		/// <summary>
		/// StartDate and EndDate are non-nullable DateTimeOffset, so a missing value leaves
		/// DateTimeOffset.MinValue.
		/// </summary>
		[JsonProperty("startDate")]
		public DateTimeOffset StartDate { get; set; }

		[JsonProperty("endDate")]
		public DateTimeOffset EndDate { get; set; }

		[JsonProperty("sponsors")]
		public Sponsor[] Sponsors { get; set; }

		[JsonProperty("participants")]
		public Participants Participants { get; set; }

		[JsonProperty("products")]
		public Product[] Products { get; set; }

		[JsonProperty("settings")]
		public ItemSettings Settings { get; set; }

		/// <summary>
		/// Each Round has its own StartDate, EndDate and RoundNumber. The array keeps whatever
		/// order the JSON gives.
		/// </summary>
		[JsonProperty("rounds")]
		public Round[] Rounds { get; set; }

		[JsonProperty("invitation")]
		public Invitation Invitation { get; set; }
	}

	public class Product
	{
		[JsonProperty("productIdentifier")]
		public string ProductIdentifier { get; set; }

		[JsonProperty("userHasPaid")]
		public bool UserHasPaid { get; set; }
	}

	public class Sponsor
	{
		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("logoUri")]
		public string LogoUri { get; set; }
	}

	public class Invitation
	{
		/// <summary>
		/// Status is a string here, though InvitationStatus lists PENDING, ACCEPTED, DECLINED and
		/// WITHDRAWN, so comparisons need the exact text.
		/// </summary>
		[JsonProperty("status")]
		public string Status { get; set; }
	}

	public class Participants
	{
		[JsonProperty("acceptedCount")]
		public long AcceptedCount { get; set; }
	}

	public class Round
	{
		[JsonProperty("startDate")]
		public DateTimeOffset StartDate { get; set; }

		[JsonProperty("endDate")]
		public DateTimeOffset EndDate { get; set; }

		[JsonProperty("roundNumber")]
		public long RoundNumber { get; set; }

		[JsonProperty("course")]
		public RoundCourse Course { get; set; }

		[JsonProperty("settings")]
		public RoundSettings Settings { get; set; }

	}

	public class RoundCourse
	{
		[JsonProperty("courseLocation")]
		public string CourseLocation { get; set; }

		[JsonProperty("displayName")]
		public string DisplayName { get; set; }

		[JsonProperty("image")]
		public Image Image { get; set; }

		/// <summary>
		/// NumbersOfHoles and Difficulty are int, so missing fields read as 0.
		/// </summary>
		[JsonProperty("numbersOfHoles")]
		public int NumbersOfHoles { get; set; }

		[JsonProperty("tee")]
		public Tee Tee { get; set; }

		[JsonProperty("difficulty")]
		public int Difficulty { get; set; }

		[JsonProperty("environment")]
		public Environment Environment { get; set; }
	}

	/// <summary>
	/// Inside this namespace the name resolves to this class before System.Environment, even with
	/// using System present.
	/// </summary>
	public class Environment
	{
		[JsonProperty("lighting")]
		public string Lighting { get; set; }
	}

	public class Image
	{
		[JsonProperty("url")]
		public Uri Url { get; set; }
	}

	public class Tee
	{
		[JsonProperty("name")]
		public string Name { get; set; }
	}

	public class RoundSettings
	{
		[JsonProperty("defaultTee")]
		public Tee DefaultTee { get; set; }

		[JsonProperty("gameSettings")]
		public GameSettings GameSettings { get; set; }
	}

	public class GameSettings
	{
		[JsonProperty("greenFirmness")]
		public string GreenFirmness { get; set; }

		[JsonProperty("greenStimp")]
		public string GreenStimp { get; set; }

		[JsonProperty("fairwayFirmness")]
		public string FairwayFirmness { get; set; }

		[JsonProperty("puttingMode")]
		public string PuttingMode { get; set; }

		/// <summary>
		/// GimmeDistance is the only numeric game setting; the others are strings.
		/// </summary>
		[JsonProperty("gimmeDistance")]
		public double GimmeDistance { get; set; }

		[JsonProperty("windSpeed")]
		public string WindSpeed { get; set; }
	}

	public class ItemSettings
	{
		[JsonProperty("gameType")]
		public string GameType { get; set; }
	}
}

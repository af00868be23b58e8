/*
 * Builds StrokeWrapper objects for display from range strokes and pro strokes, together with the
 * bay, top-view, club and target data they need. GetUsedClubs and GetTargetsForStroke build the
 * club and target lists that the range-stroke overloads search by id, and GetBay gives them their
 * bay. Pro strokes get a fresh measurement id and sorted trajectory. If a club matches, the
 * private ParseClub and ParseBall turn text into the enum values that the normalization service
 * needs. The class holds no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.SharedCalculator.Golf;
using static System.String;
using Club = SyvaTro.Api.Range.Abstractions.Models.Club;
using Bay = SyvaTro.Api.Range.Abstractions.Models.Bay;

namespace SyvaTro.DrivingRangeApp.Mappers
{
	public static class GenericActivityMapper
	{
		/// <summary>
		/// Select is deferred, so each enumeration makes new wrappers with new Guids. The index
		/// passed is the stroke's first position in the list.
		/// </summary>
		public static IEnumerable<StrokeWrapper> GetStrokeWrappersFromRangeStrokes(IList<RangeStroke> strokes, IEnumerable<Target> targets, IEnumerable<Club> usedClubs, Bay bay, string playerId, bool useNormalizedData)
		{
			var strokeWrappers = strokes.Select(
				rangeStroke => new StrokeWrapper(
					useNormalizedData,
					Guid.NewGuid().ToString(),
					RangeStrokeToStrokeMapper.MapToStroke(rangeStroke),
					strokes.IndexOf(rangeStroke),
					bay,
					targets.FirstOrDefault(target => target.Id == rangeStroke.targetId),
					usedClubs.FirstOrDefault(club => club?.Id == rangeStroke.club),
					rangeStroke.player == null || rangeStroke.player.id != playerId,
					RangeStrokeToStrokeMapper.MapToMeasurement(rangeStroke.measurement),
					RangeStrokeToStrokeMapper.MapToMeasurement(rangeStroke.siteMeasurement),
					RangeStrokeToStrokeMapper.MapToMeasurement(rangeStroke.proBallMeasurement)));
			return strokeWrappers;
		}

		/// <summary>
		/// Each Stroke is paired with the RangeStroke whose dbId equals the stroke's Id as a
		/// string. First throws if no such range stroke exists. That lookup runs three times, once
		/// for each measurement.
		/// </summary>
		public static IEnumerable<StrokeWrapper> GetStrokeWrappersFromRangeStrokes(IList<Stroke> strokes, IEnumerable<RangeStroke> rangeStrokes, IEnumerable<Target> targets, IEnumerable<Club> usedClubs, Bay bay, string playerId, bool useNormalizedData)
		{
			var rangeStrokesList = rangeStrokes.ToList();
			var strokeWrappers = strokes.Select(
				stroke => new StrokeWrapper(
					useNormalizedData,
					Guid.NewGuid().ToString(),
					stroke,
					strokes.IndexOf(stroke),
					bay,
					targets.FirstOrDefault(target => target.Id == stroke.TargetId),
					usedClubs.FirstOrDefault(club => club?.Id == stroke.Club),
					(stroke.Player == null || stroke.Player.Id != playerId),
					RangeStrokeToStrokeMapper.MapToMeasurement(rangeStrokesList.First(rangeStroke => stroke.Id.ToString() == rangeStroke.dbId).measurement),
					RangeStrokeToStrokeMapper.MapToMeasurement(rangeStrokesList.First(rangeStroke => stroke.Id.ToString() == rangeStroke.dbId).siteMeasurement),
					RangeStrokeToStrokeMapper.MapToMeasurement(rangeStrokesList.First(rangeStroke => stroke.Id.ToString() == rangeStroke.dbId).proBallMeasurement)));
			return strokeWrappers;
		}

		/// <summary>
		/// Iterator: strokes run one at a time as the caller enumerates. Strokes with no
		/// measurement are skipped, and each kept measurement is changed in place.
		/// </summary>
		public static IEnumerable<StrokeWrapper> GetStrokeWrappersFromProStrokes(IList<ProStroke> strokes, bool isNormalized, IEnumerable<Club> defaultClubs, IDataNormalizationService dataNormalizationService)
		{
			foreach (var stroke in strokes)
			{
				var measurement = stroke.Measurement;
				if (measurement != null)
				{
					measurement.Id = Guid.NewGuid();
					if (measurement.BallTrajectory != null)
					{
						// Trajectory points are ordered by their start time.
						measurement.BallTrajectory = measurement.BallTrajectory.OrderBy(t => t.TimeInterval.Start)
																.ToArray();
					}

					// Club ids are matched here with case-sensitive equality, unlike GetUsedClubs.
					var club = defaultClubs.FirstOrDefault(c => c.Id == stroke.Club);
					var proMeasurement = GetProMeasurement(stroke, club, measurement, dataNormalizationService);
					yield return new ProStrokeWrapper(isNormalized, measurement, proMeasurement, stroke, club)
					{
						Tags = stroke.Tags
					};
				}
			}
		}

		/// <summary>
		/// bayPosition needs at least three values, taken as X, Y and Z; a shorter list throws.
		/// </summary>
		public static Bay GetBay(List<float> bayPosition, string bayId, string bayName)
		{
			return new Bay
			{
				Id = bayId,
				Name = bayName,
				SiteLocation = new SiteCoordinate
				{
					X = bayPosition[0],
					Y = bayPosition[1],
					Z = bayPosition[2]
				}
			};
		}

		public static DrivingRangeMetadataViewType GetTopViewInfo(IEnumerable<DrivingRangeMetadataViewType> topsList, bool isTablet)
		{
			// Picks the first view that has a tag starting with "landscape" on tablets or
			// "portrait" otherwise. First throws if none matches.
			return topsList.First(t => t.tags.Any(tag => tag.value.StartsWith(isTablet ? "landscape" : "portrait")));
		}

		public static IEnumerable<Club> GetUsedClubs(IEnumerable<RangeStroke> strokes, IEnumerable<Club> defaultClubs)
		{
			// Distinct compares exact strings, but the lookup ignores case, so "Driver" and
			// "driver" both map to the same club. Names with no matching default club give null
			// entries.
			return strokes.Select(rangeStroke => rangeStroke.club)
						  .Where(club => club != null)
						  .Distinct()
						  .Select(clubName => defaultClubs.FirstOrDefault(club => club.Id.ToLowerInvariant() == clubName?.ToLowerInvariant()));
		}

		public static IEnumerable<Target> GetTargetsForStroke(IEnumerable<DrivingRangeMetadataBay> landings)
		{
			// Tags are read by position: [2] must be "target", [1] is the id and [0] the name.
			// siteLocation needs three coordinates.
			return landings.Where(land => land.tags[2].value == "target")
							.Select(
									land => new Target
									{
										Name = land.tags[0].value,
										Id = land.tags[1].value,
										SiteLocation = new SiteCoordinate
										{
											X = land.siteLocation[0],
											Y = land.siteLocation[1],
											Z = land.siteLocation[2]
										}
									});
		}

		/// <summary>
		/// Returns null without normalizing when the stroke's club was not found among the default
		/// clubs.
		/// </summary>
		private static ProMeasurement? GetProMeasurement(ProStroke stroke, Club? club, ProMeasurement? measurement, IDataNormalizationService dataNormalizationService)
		{
			if (club == null)
			{
				return null;
			}

			var clubType = ParseClub(stroke, club);
			BallType ballType = ParseBall(stroke);
			var conditions = new ProGolfNormalizationConditions(ballType, clubType);
			return dataNormalizationService.NormalizeProGolfMeasurement(measurement, conditions);
		}

		private static BallType ParseBall(ProStroke stroke)
		{
			// Tries the raw text first, then the text after ToTitleCase with spaces removed. If
			// both fail, it throws FormatException quoting the reformatted text.
			if (!Enum.TryParse(stroke.Ball, out BallType ballType))
			{
				var ball = stroke.Ball.ToTitleCase().Replace(" ", Empty);
				if (!Enum.TryParse(ball, out ballType))
				{
					throw new FormatException($"Cannot parse \"{ball}\" to BallType");
				}
			}

			return ballType;
		}

		private static ClubType ParseClub(ProStroke stroke, Club club)
		{
			ClubType clubType;
			// When the club text has digits, they are joined in order and appended to
			// club.GetKind(). Text such as "7i" gives the kind followed by "7". Otherwise the text
			// must name a ClubType exactly; Enum.Parse throws when no member matches.
			if (stroke.Club.Any(char.IsDigit))
			{
				var clubNumber = new string(stroke.Club.Where(char.IsDigit).ToArray());
				clubType = Enum.Parse<ClubType>($"{club.GetKind()}{clubNumber}");
			}
			else
			{
				clubType = Enum.Parse<ClubType>(stroke.Club);
			}

			return clubType;
		}
	}
}

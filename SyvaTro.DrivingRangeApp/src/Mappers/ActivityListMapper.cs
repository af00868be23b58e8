/*
 * Converts remote player activities into list entries for display. The public overload sends each
 * activity through a type switch to a per-kind builder, drops entries without an Id, and wraps the
 * rest with the paging flag. Each builder sets the Id, kind, a localized description, a title, the
 * day and an upper-cased short month name. The thumbnail comes either from a fixed image key or
 * from the activity's remote metadata. Course play entries start with the gross score, and a
 * scoring-mode helper then replaces the score fields. All members are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Humanizer;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models.ActivityList;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Mappers
{
    /// <summary>
    /// Turns remote player activities into list entries with title, date, thumbnail and score.
    /// </summary>
    public static class ActivityListMapper
    {
        /// <summary>
        /// Input order is kept, an empty sequence gives an empty list, and hasNextPage is passed
        /// through without being checked against the number of items.
        /// </summary>
        public static PlayerActivitiesModel RemoteToPresentation(IEnumerable<PlayerActivity> remoteActivities, bool hasNextPage)
        {
            // Unsupported kinds map to an empty model whose Id is null, so that filter
            // removes them.
            var result = remoteActivities.Select(RemoteToPresentation).Where(a => !string.IsNullOrEmpty(a.Id)).ToList();

            return new PlayerActivitiesModel
            {
                PlayerActivities = result,
                HasNextPage = hasNextPage
            };
        }

        /// <summary>
        /// Each case calls the overload for that case's derived type, because the pattern variable
        /// carries that type; a new activity type with no case here falls through to the
        /// placeholder below.
        /// </summary>
        private static PlayerActivityModel RemoteToPresentation(PlayerActivity playerActivity)
        {
            // Order matters only if activity types derive from one another; the first matching
            // case wins.
            switch (playerActivity)
            {
                case CombineTestActivity combineTestActivity:
                    return RemoteToPresentation(combineTestActivity);
                case CoursePlayActivity coursePlayActivity:
                    return RemoteToPresentation(coursePlayActivity);
                case RangeFindMyDistanceActivity rangeFindMyDistanceActivity:
                    return RemoteToPresentation(rangeFindMyDistanceActivity);
                case RangeGameActivity rangeGameActivity:
                    return RemoteToPresentation(rangeGameActivity);
                case RangePracticeActivity rangePracticeActivity:
                    return RemoteToPresentation(rangePracticeActivity);
                case ScreencastActivity screencastActivity:
                    return RemoteToPresentation(screencastActivity);
                case SessionActivity sessionActivity:
                    return RemoteToPresentation(sessionActivity);
                case TestActivity testActivity:
                    return RemoteToPresentation(testActivity);
                // Videos have no list entry of their own and produce an empty placeholder.
                case VideoActivityType _:
                    return new PlayerActivityModel();
            }

            // A null activity also matches no type pattern and ends here, so it is filtered out by
            // the caller instead of throwing.
            return new PlayerActivityModel();
        }

        /// <summary>
        /// The title is a fixed localized text rather than data from the activity, and the
        /// thumbnail key uses the COMBINE_TEST constant instead of the activity's own kind.
        /// </summary>
        private static PlayerActivityModel RemoteToPresentation(CombineTestActivity combineTestActivity)
        {
            // The month is formatted with "MMM" in the current UI culture and then upper-cased,
            // and the day is the plain day number; this code converts neither between time zones.
            return new PlayerActivityModel
            {
                Title = Strings.ActivityList_Combine.ToUpper(),
                ActivityTypeDescription = Strings.Syvatro,
                ActivityKind = combineTestActivity.kind,
                Month = combineTestActivity.time.DateTime.ToString("MMM", CultureInfo.CurrentUICulture).ToUpper(),
                Day = combineTestActivity.time.Day.ToString(),
                ThumbnailImageUrl = MapGameKindToImage(ActivityKind.COMBINE_TEST),
                Id = combineTestActivity.id
            };
        }

        /// <summary>
        /// A missing test name leaves the title null, and the thumbnail uses the fixed TEST key
        /// regardless of the activity's kind.
        /// </summary>
        private static PlayerActivityModel RemoteToPresentation(TestActivity testActivity)
        {
            return new PlayerActivityModel
            {
                Title = testActivity.name?.ToUpper(),
                ActivityTypeDescription = Strings.ActivityList_TestCenter,
                ActivityKind = testActivity.kind,
                Month = testActivity.time.DateTime.ToString("MMM", CultureInfo.CurrentUICulture).ToUpper(),
                Day = testActivity.time.Day.ToString(),
                ThumbnailImageUrl = MapGameKindToImage(ActivityKind.TEST),
                Id = testActivity.id
            };
        }

        /// <summary>
        /// The thumbnail is looked up from the activity's own kind, so that kind must be one that
        /// MapGameKindToImage knows. No score is set for games; the title is the win text or the
        /// placing.
        /// </summary>
        private static PlayerActivityModel RemoteToPresentation(RangeGameActivity rangeGameActivity)
        {
            return new PlayerActivityModel
            {
                Id = rangeGameActivity.id,
                ActivityKind = rangeGameActivity.kind,
                ActivityTypeDescription = Strings.ActivityList_Game,
                Title = GetGameTitle(rangeGameActivity.youWon, rangeGameActivity.youPlaced),
                ThumbnailImageUrl = MapGameKindToImage(rangeGameActivity.kind),
                Day = rangeGameActivity.time.Day.ToString(),
                Month = rangeGameActivity.time.DateTime.ToString("MMM", CultureInfo.CurrentUICulture).ToUpper()
            };
        }

        /// <summary>
        /// The score and its description both come from numberOfStrokes. For 42 strokes the score
        /// is "42" and the description is the shots text formatted with 42; with no count the score
        /// is null and the description is empty.
        /// </summary>
        private static PlayerActivityModel RemoteToPresentation(RangePracticeActivity rangePracticeActivity)
        {
            return new PlayerActivityModel
            {
                Id = rangePracticeActivity.id,
                ActivityKind = rangePracticeActivity.kind,
                Title = rangePracticeActivity.siteMetadata?.courseName?.ToUpper(),
                ActivityTypeDescription = Strings.ActivityList_Filter_Practice,
                ThumbnailImageUrl = rangePracticeActivity.siteMetadata?.splash?.image.uri,
                TotalScore = rangePracticeActivity.numberOfStrokes?.ToString(),
                TotalScoreDescription = rangePracticeActivity.numberOfStrokes != null ? Strings.ActivityShotsTitle.TranslateFormat(rangePracticeActivity.numberOfStrokes.Value) : string.Empty,
                Day = rangePracticeActivity.time.Day.ToString(),
                Month = rangePracticeActivity.time.DateTime.ToString("MMM", CultureInfo.CurrentUICulture).ToUpper()
            };
        }

        /// <summary>
        /// Built the same way as a practice entry and differs only in the description text.
        /// </summary>
        private static PlayerActivityModel RemoteToPresentation(RangeFindMyDistanceActivity rangeFindMyDistanceActivity)
        {
            return new PlayerActivityModel
            {
                Id = rangeFindMyDistanceActivity.id,
                ActivityKind = rangeFindMyDistanceActivity.kind,
                Title = rangeFindMyDistanceActivity.siteMetadata?.courseName?.ToUpper(),
                ActivityTypeDescription = Strings.ActivityList_FindMyDistance,
                ThumbnailImageUrl = rangeFindMyDistanceActivity.siteMetadata?.splash?.image.uri,
                TotalScore = rangeFindMyDistanceActivity.numberOfStrokes?.ToString(),
                TotalScoreDescription = rangeFindMyDistanceActivity.numberOfStrokes != null ? Strings.ActivityShotsTitle.TranslateFormat(rangeFindMyDistanceActivity.numberOfStrokes.Value) : string.Empty,
                Day = rangeFindMyDistanceActivity.time.Day.ToString(),
                Month = rangeFindMyDistanceActivity.time.DateTime.ToString("MMM", CultureInfo.CurrentUICulture).ToUpper()
            };
        }

        /// <summary>
        /// For a strokeCount of 25 the title is "#25 " followed by the shots text formatted with
        /// 25, all upper-cased.
        /// </summary>
        private static PlayerActivityModel RemoteToPresentation(SessionActivity sessionActivity)
        {
            return new PlayerActivityModel
            {
                Id = sessionActivity.id,
                ActivityKind = sessionActivity.kind,
                Title = $"#{sessionActivity.strokeCount} {Strings.ActivityShotsTitle.TranslateFormat(sessionActivity.strokeCount)}".ToUpper(),
                ActivityTypeDescription = Strings.ActivityList_ShotAnalysis,
                ThumbnailImageUrl = MapGameKindToImage(sessionActivity.kind),
                Day = sessionActivity.time.Day.ToString(),
                Month = sessionActivity.time.DateTime.ToString("MMM", CultureInfo.CurrentUICulture).ToUpper()
            };
        }

        /// <summary>
        /// The title is upper-cased with the invariant culture here, unlike the other builders.
        /// VideoUrl and IsScreenCast are set only for this kind.
        /// </summary>
        private static PlayerActivityModel RemoteToPresentation(ScreencastActivity screencastActivity)
        {
            return new PlayerActivityModel
            {
                Id = screencastActivity.id,
                ActivityKind = screencastActivity.kind,
                Title = Strings.ActivityList_ScreenCast_Title.ToUpperInvariant(),
                ActivityTypeDescription = Strings.ActivityList_ScreenCast_Description,
                ThumbnailImageUrl = MapGameKindToImage(screencastActivity.kind),
                VideoUrl = screencastActivity.videoUrl,
                Day = screencastActivity.time.Day.ToString(),
                Month = screencastActivity.time.DateTime.ToString("MMM", CultureInfo.CurrentUICulture).ToUpper(),
                IsScreenCast = true
            };
        }

        private static PlayerActivityModel RemoteToPresentation(CoursePlayActivity coursePlayActivity)
        {
            // A null flag counts as not in a tournament.
            var isTournament = coursePlayActivity.isInTournament.GetValueOrDefault();
            // The description starts as the score-card text; any recognised scoring mode replaces
            // it together with TotalScore.
            var model = new PlayerActivityModel
            {
                Id = coursePlayActivity.id,
                ActivityKind = coursePlayActivity.kind,
                ActivityTypeDescription = isTournament ? Strings.ActivityList_Tournament : Strings.ActivityList_VG,
                Title = coursePlayActivity.course?.displayName?.ToUpper(),
                ThumbnailImageUrl = coursePlayActivity.course?.image.url,
                Day = coursePlayActivity.time.Day.ToString(),
                TotalScore = $"{coursePlayActivity.grossScore}",
                TotalScoreDescription = Strings.PracticeReport_Card_ScoreText,
                Month = coursePlayActivity.time.DateTime.ToString("MMM", CultureInfo.CurrentUICulture).ToUpper(),
                IsTournament = isTournament
            };

            // TotalScore first holds the gross score; known scoring modes then overwrite it, and
            // unknown modes keep the gross score.
            switch (coursePlayActivity.gameSettings.gameScore)
            {
                // Matching is exact and case-sensitive, so a differently cased mode name keeps the
                // gross score.
                case "Stableford":
                    GetStablefordScore(coursePlayActivity, model);
                    break;
                case "Stroke":
                    GetStrokeplayScore(coursePlayActivity, model);
                    break;
                case "Skins":
                    GetSkinsScore(coursePlayActivity, model);
                    break;
                case "Match":
                    GetMatchScore(coursePlayActivity, model);
                    break;
            }

            // OverUnderPar stays unset unless the mode is Stroke or Stableford.
            return model;
        }

        /// <summary>
        /// The match score is shown exactly as its default string form, and par is not touched.
        /// </summary>
        private static void GetMatchScore(CoursePlayActivity coursePlayActivity, PlayerActivityModel model)
        {
            model.TotalScore = $"{coursePlayActivity.matchScore}";
            model.TotalScoreDescription = Strings.ActivityList_Matchplay;
        }

        private static void GetSkinsScore(CoursePlayActivity coursePlayActivity, PlayerActivityModel model)
        {
            // The sign is split from the magnitude so it goes before the currency symbol, e.g.
            // -1500 gives "-$1,500" in an English culture; a null score shows "$0".
            var abs = Math.Abs(coursePlayActivity.skinsScore ?? 0);

            var minus = string.Empty;

            // A null score compares as false, so no minus sign is added.
            if (coursePlayActivity.skinsScore < 0)
            {
                minus = "-";
            }
            
            // The cast makes the N0 group separators follow the current UI culture, for example
            // "1.500" in German. The dollar sign is literal text and does not change with the
            // culture.
            model.TotalScore = ((FormattableString)$"{minus}${abs:N0}").ToString(CultureInfo.CurrentUICulture);
            model.TotalScoreDescription = Strings.ActivityList_Skins;
        }

        /// <summary>
        /// The gross score is written again here, so stroke play shows the same total as the
        /// default, together with the over/under-par text.
        /// </summary>
        private static void GetStrokeplayScore(CoursePlayActivity coursePlayActivity, PlayerActivityModel model)
        {
            model.TotalScore = $"{coursePlayActivity.grossScore}";
            model.TotalScoreDescription = Strings.ActivityList_Strokeplay;

            var plus = string.Empty;

            // Even par and under par already format as "0" and "-2"; only over par needs the
            // explicit plus, e.g. "+3".
            if (coursePlayActivity.toPar > 0)
            {
                plus = "+";
            }

            // A toPar of -2 gives "-2", 0 gives "0", and 3 gives "+3".
            model.OverUnderPar = $"{plus}{coursePlayActivity.toPar}";
        }

        /// <summary>
        /// The Stableford total is the points value, not the gross score.
        /// </summary>
        private static void GetStablefordScore(CoursePlayActivity coursePlayActivity, PlayerActivityModel model)
        {
            model.TotalScore = $"{coursePlayActivity.stablefordPoints}";
            model.TotalScoreDescription = Strings.ActivityList_Stableford;
            // In Stableford this field holds the points label instead of a number against par.
            model.OverUnderPar = Strings.ActivityList_Points;
        }

        /// <summary>
        /// Image keys for activity kinds; any kind not listed throws, including null and practice
        /// or course kinds, so only call it with the kinds shown.
        /// </summary>
        private static string MapGameKindToImage(ActivityKind? activityKind)
        {
            switch (activityKind)
            {
                case ActivityKind.RANGE_BULLS_EYE:
                    return "activity_bulls_eye";
                case ActivityKind.RANGE_HIT_IT:
                    return "activity_hit_it";
                case ActivityKind.RANGE_CAPTURE_THE_FLAG:
                    return "activity_capture_the_flag";
                // SESSION, TEST and COMBINE_TEST share one image key.
                case ActivityKind.SESSION:
                    return "activity_pro_practice";
                case ActivityKind.TEST:
                    return "activity_pro_practice";
                case ActivityKind.COMBINE_TEST:
                    return "activity_pro_practice";
                case ActivityKind.SCREENCAST:
                    return "image_activity_screencast";
                default:
                    // Nothing in the mapping catches this exception, so one unmapped kind stops
                    // the whole page of activities from mapping.
                    throw new ArgumentOutOfRangeException(nameof(activityKind), activityKind, null);
            }
        }

        /// <summary>
        /// A non-winner's placing comes as text such as "T3" for a tie; the T is removed and the
        /// number ordinalized, giving "3rd" in English.
        /// </summary>
        private static string GetGameTitle(bool? youWon, string youPlaced)
        {
            // A null or false youWon falls through to the placing text.
            if (youWon.HasValue && youWon == true)
            {
                return Strings.ActivityYouWonText.ToUpper();
            }

            // Throws if youPlaced is null when the player did not win.
            var intStr = youPlaced.Replace("T", string.Empty);
            
            // Every "T" in the placing is removed, not only a leading one. The remaining number is
            // ordinalized in the UI culture and passed as the position argument of the rank text
            // before upper-casing; for example "T3" becomes "3rd", and the upper-cased title
            // contains "3RD".
            return Strings.ActivityList_GameRank.TranslateFormat("position", intStr.Ordinalize(CultureInfo.CurrentUICulture)).ToUpper();
        }
    }
}

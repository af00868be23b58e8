/*
 * Converts between activity type ids, the ActivityType enum and the GraphQL ActivityKind enum, and
 * maps ids to display names and descriptions. Most ids are prefixes ending in a colon. The TypeId*
 * methods append the matching ActivityTypeIdRevision value to build a full id. NameFromId,
 * TypeFromId and DescriptionFromId instead accept any id that contains a prefix, so bare and
 * revisioned ids give the same result. NameToTitleCase and TypeFromTemplate build on NameFromId
 * and TypeFromId. Unknown input throws, except in NameFromId and NameToTitleCase, which return
 * null.
 */
using System;
using System.Globalization;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Constants
{
    /// <summary>
    /// Static class, so its two extension methods, TypeFromTemplate and
    /// IsVirtualGolfSpecificActivity, can be called on their receivers wherever this namespace is
    /// imported.
    /// </summary>
    public static class ActivityTypeId
    {
        /// <summary>
        /// Ids end in a colon so that appending a revision yields a full id, e.g. Practice + 1
        /// gives "urn:syvatro:dr:practice:1".
        /// </summary>
        public const string Practice = "urn:syvatro:dr:practice:";
        public const string FindMyDistance = "urn:syvatro:dr:find-my-distance:";
        public const string BullsEye = "urn:syvatro:dr:bulls-eye:";
        public const string BullsEyeChampionship = "urn:syvatro:dr:bulls-eye-championship:";
        public const string HitIt = "urn:syvatro:dr:hit-it:";
        public const string CaptureTheFlag = "urn:syvatro:dr:capture-the-flag:";
        /// <summary>
        /// Unlike the other ids, this one has no urn prefix and no trailing colon, and it never
        /// gets a revision; TypeIdWithRevision returns it as is.
        /// </summary>
        public const string ShotAnalysis = "drShotAnalysis";
        
        /// <summary>
        /// Each of the four virtual golf ids below begins with this prefix.
        /// </summary>
        public const string VirtualGolfPrefix = "urn:syvatro:vg:";
        public const string VirtualGolfPlay = "urn:syvatro:vg:play:";
        public const string VirtualGolfPractice = "urn:syvatro:vg:practice:";
        public const string VirtualGolfClosestToPin = "urn:syvatro:vg:ctp:";
        public const string VirtualGolfCasual = "urn:syvatro:vg:casual:";

        public const string KindGame = "Game";
        public const string KindPractice = "Practice";

        public const string KindDynamic = "dynamic-report";
        
        /// <summary>
        /// The switch compares whole strings, so typeId must be a bare prefix such as HitIt. An
        /// already revisioned id, BullsEyeChampionship, null or any other string reaches the
        /// default branch and throws ArgumentOutOfRangeException.
        /// </summary>
        public static string TypeIdWithRevision(string typeId)
        {
            switch (typeId)
            {
                case Practice:
                    return Practice + ActivityTypeIdRevision.Practice;
                case FindMyDistance:
                    return FindMyDistance + ActivityTypeIdRevision.FindMyDistance;
                case BullsEye:
                    return BullsEye + ActivityTypeIdRevision.BullsEye;
                case HitIt:
                    return HitIt + ActivityTypeIdRevision.HitIt;
                case CaptureTheFlag:
                    return CaptureTheFlag + ActivityTypeIdRevision.CaptureTheFlag;
                case VirtualGolfPlay:
                    return VirtualGolfPlay + ActivityTypeIdRevision.VirtualGolfPlay;
                case VirtualGolfCasual:
                    return VirtualGolfCasual + ActivityTypeIdRevision.VirtualGolfCasual;
                case VirtualGolfPractice:
                    return VirtualGolfPractice + ActivityTypeIdRevision.VirtualGolfPractice;
                case VirtualGolfClosestToPin:
                    return VirtualGolfClosestToPin + ActivityTypeIdRevision.VirtualGolfClosestToPin;
                case ShotAnalysis:
                    return ShotAnalysis;
                default:
                    throw new ArgumentOutOfRangeException(nameof(typeId));
            }
        }

        /// <summary>
        /// For each listed value this gives the same revisioned id as TypeIdWithRevision does for
        /// the matching prefix. ActivityType.ShotAnalysis and any value not listed throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string TypeIdFromActivityType(ActivityType activityType)
        {
            switch (activityType)
            {
                case ActivityType.Practice:
                    return Practice + ActivityTypeIdRevision.Practice;
                case ActivityType.FindMyDistance:
                    return FindMyDistance + ActivityTypeIdRevision.FindMyDistance;
                case ActivityType.BullsEye:
                    return BullsEye + ActivityTypeIdRevision.BullsEye;
                case ActivityType.HitIt:
                    return HitIt + ActivityTypeIdRevision.HitIt;
                case ActivityType.CaptureTheFlag:
                    return CaptureTheFlag + ActivityTypeIdRevision.CaptureTheFlag;
                case ActivityType.VirtualGolfPlayCourses:
                    return VirtualGolfPlay + ActivityTypeIdRevision.VirtualGolfPlay;
                case ActivityType.VirtualGolfPractice:
                    return VirtualGolfPractice + ActivityTypeIdRevision.VirtualGolfPractice;
                case ActivityType.VirtualGolfClosestToPin:
                    return VirtualGolfClosestToPin + ActivityTypeIdRevision.VirtualGolfClosestToPin;
                case ActivityType.VirtualGolfCasual:
                    return VirtualGolfCasual + ActivityTypeIdRevision.VirtualGolfCasual;
                default:
                    throw new ArgumentOutOfRangeException(nameof(activityType));
            }
        }

        /// <summary>
        /// Only the five range kinds are covered; any other kind throws
        /// ArgumentOutOfRangeException, which carries the rejected value.
        /// </summary>
        public static string TypeIdFromActivityKind(Api.Range.Gql.ActivityKind activityKind)
        {
            switch (activityKind)
            {
                case Api.Range.Gql.ActivityKind.RANGE_PRACTICE:
                    return Practice + ActivityTypeIdRevision.Practice;
                case Api.Range.Gql.ActivityKind.RANGE_FIND_MY_DISTANCE:
                    return FindMyDistance + ActivityTypeIdRevision.FindMyDistance;
                case Api.Range.Gql.ActivityKind.RANGE_BULLS_EYE:
                    return BullsEye + ActivityTypeIdRevision.BullsEye;
                case Api.Range.Gql.ActivityKind.RANGE_HIT_IT:
                    return HitIt + ActivityTypeIdRevision.HitIt;
                case Api.Range.Gql.ActivityKind.RANGE_CAPTURE_THE_FLAG:
                    return CaptureTheFlag + ActivityTypeIdRevision.CaptureTheFlag;
                default:
                    throw new ArgumentOutOfRangeException(nameof(activityKind), activityKind, null);
            }
        }

        /// <summary>
        /// Matches by substring, so revisioned ids such as "urn:syvatro:dr:hit-it:1" resolve too.
        /// The first matching check wins, so keep the order in step with TypeFromId. Returns null
        /// when nothing matches; a null typeId throws.
        /// </summary>
        public static string NameFromId(string typeId)
        {
            if (typeId.Contains(Practice))
            {
                return Resources.Strings.PracticeTabViewTitle;
            }

            if (typeId.Contains(FindMyDistance))
            {
                return Resources.Strings.FindMyDistanceTitle;
            }

            // The bulls-eye prefix does not occur inside the championship id, because the
            // championship id has a hyphen where this one has a colon. Championship ids therefore
            // fail every check here and return null.
            if (typeId.Contains(BullsEye))
            {
                // These three names are literal uppercase strings rather than resources;
                // NameToTitleCase lowercases them before title casing.
                return "BULLSEYE";
            }

            if (typeId.Contains(CaptureTheFlag))
            {
                return "CAPTURE THE FLAG";
            }

            if (typeId.Contains(HitIt))
            {
                return "HIT IT!";
            }
            
            if (typeId.Contains(VirtualGolfPlay))
            {
                return Resources.Strings.VirtualGolfPlayName;
            }
                
            if (typeId.Contains(VirtualGolfPractice))
            {
                return Resources.Strings.VirtualGolfPracticeName;
            }

            // Casual ids share the play name.
            if (typeId.Contains(VirtualGolfCasual))
            {
                return Resources.Strings.VirtualGolfPlayName;
            }

            if (typeId.Contains(ShotAnalysis))
            {
                return Resources.Strings.ShotAnalysisName;
            }
            
            if (typeId.Contains(VirtualGolfClosestToPin))
            {
                return Resources.Strings.VirtualGolfClosestToPinName;
            }

            // Returns null rather than throwing, and NameToTitleCase relies on that to return null
            // itself.
            return null;
        }
        
        /// <summary>
        /// Example: an id containing HitIt gives "HIT IT!", which is lowered to "hit it!", title
        /// cased to "Hit It!" and then passed through ReplaceArticles.
        /// </summary>
        public static string NameToTitleCase(string typeId)
        {
            // A fixed en-US culture without user overrides keeps the casing rules the same
            // whatever the device settings are.
            var textInfo = new CultureInfo("en-US", false).TextInfo;

            var name = NameFromId(typeId);

            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            // Lowercasing first is needed because TextInfo.ToTitleCase leaves words that are
            // entirely uppercase unchanged, treating them as acronyms.
            var nameTitle = name.ToLower();

            var titleCase = textInfo.ToTitleCase(nameTitle);

            return titleCase.ReplaceArticles();
        }

        /// <summary>
        /// Resolves the template's GameType through TypeFromId, so a GameType that matches no
        /// prefix throws ArgumentException.
        /// </summary>
        public static ActivityType TypeFromTemplate(this IGameTemplate template)
        {
            return TypeFromId(template.GameType);
        }
        
        /// <summary>
        /// Uses the same check order as NameFromId. A null typeId throws on Contains, and an id
        /// that matches no prefix, such as a championship id, throws ArgumentException.
        /// </summary>
        public static ActivityType TypeFromId(string typeId)
        {
            if (typeId.Contains(Practice))
            {
                return ActivityType.Practice;
            }

            if (typeId.Contains(FindMyDistance))
            {
                return ActivityType.FindMyDistance;
            }

            if (typeId.Contains(BullsEye))
            {
                return ActivityType.BullsEye;
            }

            if (typeId.Contains(CaptureTheFlag))
            {
                return ActivityType.CaptureTheFlag;
            }

            if (typeId.Contains(HitIt))
            {
                return ActivityType.HitIt;
            }
            
            if (typeId.Contains(VirtualGolfPlay))
            {
                return ActivityType.VirtualGolfPlayCourses;
            }
                
            if (typeId.Contains(VirtualGolfPractice))
            {
                return ActivityType.VirtualGolfPractice;
            }

            if (typeId.Contains(VirtualGolfCasual))
            {
                return ActivityType.VirtualGolfCasual;
            }

            if (typeId.Contains(ShotAnalysis))
            {
                return ActivityType.ShotAnalysis;
            }
            
            if (typeId.Contains(VirtualGolfClosestToPin))
            {
                return ActivityType.VirtualGolfClosestToPin;
            }

            throw new ArgumentException("No activity type " + typeId);
        }

        public static string DescriptionFromId(string typeId)
        {
            if (typeId.Contains(Practice))
            {
                return Resources.Strings.ActivityList_RangePractice;
            }

            if (typeId.Contains(FindMyDistance))
            {
                return Resources.Strings.ActivityList_FindMyDistance;
            }

            // The three range games share one description.
            if (typeId.Contains(BullsEye) || typeId.Contains(CaptureTheFlag) || typeId.Contains(HitIt))
            {
                return Resources.Strings.ActivityList_Game;
            }

            // Only the play and practice virtual golf ids match here; casual and closest-to-pin
            // ids fall through and throw ArgumentException.
            if (typeId.Contains(VirtualGolfPlay) || typeId.Contains(VirtualGolfPractice))
            {
                return Resources.Strings.ActivityList_VG;
            }

            if (typeId.Contains(ShotAnalysis))
            {
                return Resources.Strings.ActivityList_ShotAnalysis;
            }

            throw new ArgumentException("No activity type " + typeId);
        }

        /// <summary>
        /// Filter which determines which Activity Types should be filtered out of generic Math rules.
        /// </summary>
        /// <param name="activityType">The Activity Type being considered</param>
        /// <returns>A boolean representing whether the Activity Type should not be included in generic Math rules.</returns>
        public static bool IsVirtualGolfSpecificActivity(this ActivityType activityType)
        {
            // Only course play and casual return true; VirtualGolfPractice,
            // VirtualGolfClosestToPin and every other type return false.
            return activityType switch
            {
                (ActivityType.VirtualGolfPlayCourses) or (ActivityType.VirtualGolfCasual) => true,
                _ => false
            };
        }
    }
}

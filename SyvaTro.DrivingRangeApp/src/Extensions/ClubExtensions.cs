/*
 * Turns club type strings into a distance mode, a kind and display names. DetermineDistanceType
 * picks total or carry distance by substring tests on the type, and GetKind groups exact type
 * strings into Wood, Hybrid, Iron, Wedge or Putter. Name and GetShortName map each known type to a
 * long or short label through GetTranslatedClubResource. The MyBagClub overloads read the type
 * from the club head and pass it to the string overloads, so all labels come from the same two
 * switches.
 */
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class ClubExtensions
    {
        /// <summary>
        /// Returns the distance field name for a club type. The two flags say whether wedges and
        /// irons, and whether woods, hybrids and drivers, use total distance. A null type always
        /// gives the carry value.
        /// </summary>
        public static string DetermineDistanceType(this string type, bool wedgesAndIronsTotal, bool woodsHybridDriverTotal)
        {
            if (type == null)
            {
                return "CarryActual";
            }

            bool isWedgeOrIron = type.Contains("Wedge") || type.Contains("Iron");
            // Any type that is not a wedge or iron falls in this group, so Driver, Putter and
            // unknown types follow the woods flag. Contains is case-sensitive, so a lower-case
            // "iron" is not treated as an iron.
            bool isWoodHybridOrDriver = type.Contains("Wood") || type.Contains("Hybrid") || !isWedgeOrIron;

            // && binds tighter than ||. With wedgesAndIronsTotal false and woodsHybridDriverTotal
            // true, "7Iron" gives CarryActual and "Driver" gives Total.
            bool shouldUseTotalDistance = isWedgeOrIron && wedgesAndIronsTotal || isWoodHybridOrDriver && woodsHybridDriverTotal;

            return shouldUseTotalDistance ? "Total" : "CarryActual";
        }

        /// <summary>
        /// Kind labels are plain strings and are not translated, unlike Name and GetShortName.
        /// </summary>
        public static string GetKind(this Club club)
        {
            // Matching is exact and case-sensitive. Any unlisted type, null included, is returned
            // unchanged, so callers can get back a raw type instead of a kind.
            return club.Type switch
            {
                "Driver" or "2Wood" or "3Wood" or "4Wood" or "5Wood" or "6Wood" or "7Wood" or "8Wood" or "9Wood" => "Wood",
                "1Hybrid" or "2Hybrid" or "3Hybrid" or "4Hybrid" or "5Hybrid" or "6Hybrid" or "7Hybrid" or "8Hybrid" or "9Hybrid" => "Hybrid",
                "1Iron" or "2Iron" or "3Iron" or "4Iron" or "5Iron" or "6Iron" or "7Iron" or "8Iron" or "9Iron" => "Iron",
                "50Wedge" or "52Wedge" or "54Wedge" or "56Wedge" or "58Wedge" or "60Wedge" or "PitchingWedge" or "LobWedge" or "SandWedge" => "Wedge",
                "Putter" => "Putter",
                _ => club.Type,
            };
        }

        /// <summary>
        /// A missing Data, ClubHead or Type becomes an empty string, which the string overload maps
        /// to an empty name.
        /// </summary>
        public static string Name(this MyBagClub bagClub)
        {
            return (bagClub.Data?.ClubHead?.Type ?? string.Empty).Name();
        }

        /// <summary>
        /// Retrives the full name of a club given its type
        /// e.g. PitchingWedge will return Pitching Wedge
        /// </summary>
        /// <param name="type">Type represents ClubType and is most likely comming from a ClubHead.Type or a ClubType</param>
        /// <returns>Returns the full name of a club</returns>
        public static string Name(this string type)
        {
            // Putter is returned as is. Every other known type is looked up as a resource, and
            // unknown or null types give an empty string.
            return type switch
            {
                "Putter" => "Putter",
                "Driver" => GetTranslatedClubResource("Driver"),
                "2Wood" => GetTranslatedClubResource("2 Wood"),
                "3Wood" => GetTranslatedClubResource("3 Wood"),
                "4Wood" => GetTranslatedClubResource("4 Wood"),
                "5Wood" => GetTranslatedClubResource("5 Wood"),
                "6Wood" => GetTranslatedClubResource("6 Wood"),
                "7Wood" => GetTranslatedClubResource("7 Wood"),
                "8Wood" => GetTranslatedClubResource("8 Wood"),
                "9Wood" => GetTranslatedClubResource("9 Wood"),
                "1Hybrid" => GetTranslatedClubResource("1 Hybrid"),
                "2Hybrid" => GetTranslatedClubResource("2 Hybrid"),
                "3Hybrid" => GetTranslatedClubResource("3 Hybrid"),
                "4Hybrid" => GetTranslatedClubResource("4 Hybrid"),
                "5Hybrid" => GetTranslatedClubResource("5 Hybrid"),
                "6Hybrid" => GetTranslatedClubResource("6 Hybrid"),
                "7Hybrid" => GetTranslatedClubResource("7 Hybrid"),
                "8Hybrid" => GetTranslatedClubResource("8 Hybrid"),
                "9Hybrid" => GetTranslatedClubResource("9 Hybrid"),
                "1Iron" => GetTranslatedClubResource("1 Iron"),
                "2Iron" => GetTranslatedClubResource("2 Iron"),
                "3Iron" => GetTranslatedClubResource("3 Iron"),
                "4Iron" => GetTranslatedClubResource("4 Iron"),
                "5Iron" => GetTranslatedClubResource("5 Iron"),
                "6Iron" => GetTranslatedClubResource("6 Iron"),
                "7Iron" => GetTranslatedClubResource("7 Iron"),
                "8Iron" => GetTranslatedClubResource("8 Iron"),
                "9Iron" => GetTranslatedClubResource("9 Iron"),
                "PitchingWedge" => GetTranslatedClubResource("Pitching Wedge"),
                "SandWedge" => GetTranslatedClubResource("Sand Wedge"),
                "LobWedge" => GetTranslatedClubResource("Lob Wedge"),
                "50Wedge" => GetTranslatedClubResource("50° Wedge"),
                "52Wedge" => GetTranslatedClubResource("52° Wedge"),
                "54Wedge" => GetTranslatedClubResource("54° Wedge"),
                "56Wedge" => GetTranslatedClubResource("56° Wedge"),
                "58Wedge" => GetTranslatedClubResource("58° Wedge"),
                "60Wedge" => GetTranslatedClubResource("60° Wedge"),
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Null handling is the same as in Name: a missing club head type gives an empty short
        /// name.
        /// </summary>
        public static string GetShortName(this MyBagClub bagClub)
        {
            return (bagClub.Data?.ClubHead?.Type ?? string.Empty).GetShortName();
        }

        /// <summary>
        /// Retrives the shorted name of a club given its type
        /// e.g. PitchingWedge will return PW
        /// </summary>
        /// <param name="type">Type represents ClubType and is most likely comming from a ClubHead.Type or a ClubType</param>
        /// <returns>Returns the short name of a club</returns>
        public static string GetShortName(this string type)
        {
            // Mirrors Name with abbreviations. "Pt" is the one label not looked up.
            return type switch
            {
                "Putter" => "Pt",
                "Driver" => GetTranslatedClubResource("Dr"),
                "2Wood" => GetTranslatedClubResource("2w"),
                "3Wood" => GetTranslatedClubResource("3w"),
                "4Wood" => GetTranslatedClubResource("4w"),
                "5Wood" => GetTranslatedClubResource("5w"),
                "6Wood" => GetTranslatedClubResource("6w"),
                "7Wood" => GetTranslatedClubResource("7w"),
                "8Wood" => GetTranslatedClubResource("8w"),
                "9Wood" => GetTranslatedClubResource("9w"),
                "1Hybrid" => GetTranslatedClubResource("1h"),
                "2Hybrid" => GetTranslatedClubResource("2h"),
                "3Hybrid" => GetTranslatedClubResource("3h"),
                "4Hybrid" => GetTranslatedClubResource("4h"),
                "5Hybrid" => GetTranslatedClubResource("5h"),
                "6Hybrid" => GetTranslatedClubResource("6h"),
                "7Hybrid" => GetTranslatedClubResource("7h"),
                "8Hybrid" => GetTranslatedClubResource("8h"),
                "9Hybrid" => GetTranslatedClubResource("9h"),
                "1Iron" => GetTranslatedClubResource("1i"),
                "2Iron" => GetTranslatedClubResource("2i"),
                "3Iron" => GetTranslatedClubResource("3i"),
                "4Iron" => GetTranslatedClubResource("4i"),
                "5Iron" => GetTranslatedClubResource("5i"),
                "6Iron" => GetTranslatedClubResource("6i"),
                "7Iron" => GetTranslatedClubResource("7i"),
                "8Iron" => GetTranslatedClubResource("8i"),
                "9Iron" => GetTranslatedClubResource("9i"),
                "PitchingWedge" => GetTranslatedClubResource("PW"),
                "SandWedge" => GetTranslatedClubResource("SW"),
                "LobWedge" => GetTranslatedClubResource("LW"),
                "50Wedge" => GetTranslatedClubResource("50°"),
                "52Wedge" => GetTranslatedClubResource("52°"),
                "54Wedge" => GetTranslatedClubResource("54°"),
                "56Wedge" => GetTranslatedClubResource("56°"),
                "58Wedge" => GetTranslatedClubResource("58°"),
                "60Wedge" => GetTranslatedClubResource("60°"),
                _ => string.Empty,
            };
        }

        /// <summary>
        /// ResourceManager.GetString uses the current UI culture, and a missing key returns null,
        /// so the key itself is shown. The keys therefore double as fallback text: "Pitching Wedge"
        /// shows unchanged when no translation exists.
        /// </summary>
        private static string GetTranslatedClubResource(string resourceName)
        {
            return ClubNames.ResourceManager.GetString(resourceName) ?? resourceName;
        }
    }
}

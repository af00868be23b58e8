/*
 * Maps an activity display name to an Android drawable path string by comparing it with the
 * title-cased name that ActivityTypeId.NameToTitleCase produces for each known activity type URN.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    using System;
    using System.Globalization;
    using SyvaTro.DrivingRangeApp.Constants;
    using MvvmCross.Converters;

    public class ActivityNameToResourceValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Two activity types share one icon. Every expected name is recomputed on each call,
            // so matching always follows the current output of NameToTitleCase.
            if (value == ActivityTypeId.NameToTitleCase("urn:syvatro:dr:practice:") || value == ActivityTypeId.NameToTitleCase("urn:syvatro:dr:find-my-distance:"))
            {
                return "@drawable/ic_practice_activity";
            }
            else if (value == ActivityTypeId.NameToTitleCase("urn:syvatro:dr:bulls-eye:"))
            {
                return "@drawable/ic_bullseye_activity";
            }
            else if (value == ActivityTypeId.NameToTitleCase("urn:syvatro:dr:hit-it:"))
            {
                return "@drawable/ic_hit_it_activity";
            }
            else if (value == ActivityTypeId.NameToTitleCase("urn:syvatro:dr:capture-the-flag:"))
            {
                return "@drawable/ic_capture_activity";
            }
            // Null or unmatched input gives an empty string, not a fallback drawable.
            return string.Empty;
        }
    }
}

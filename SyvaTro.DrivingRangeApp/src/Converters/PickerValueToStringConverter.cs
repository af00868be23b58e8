/*
 * Formats profile picker values for display and maps displayed gender text back to a gender code.
 * The formatting depends on a picker type set through SetPickerType. The default type None passes
 * values through unchanged in both directions. Convert sends the value to date, gender or handicap
 * formatting according to that type. ConvertBack reverses only the gender mapping and returns
 * every other value as it came in.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Extensions;
using static SyvaTro.DrivingRangeApp.Models.Settings.EditProfileModels;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Converters
{
    public class PickerValueToStringConverter : MvxValueConverter<string, string>
    {
        /// <summary>
        /// Starts as None, so a converter whose type was never set returns every value unchanged.
        /// </summary>
        private PickerType _pickerType = PickerType.None;
        
        public void SetPickerType(PickerType pickerType)
        {
            _pickerType = pickerType;
        }

        /// <summary>
        /// The same string input gives different output by type. For example, "male" becomes the
        /// localized male label under Gender but is returned as is under None or Handicap.
        /// </summary>
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (_pickerType)
            {
                case PickerType.Birthday:
                    return ConvertDateToShortPattern(value);
                case PickerType.Gender:
                    return ConvertGenderCodeToString(value);
                case PickerType.Handicap:
                    return ConvertHandicapToString(value);
                default:
                    return value;
            }
        }
        
        /// <summary>
        /// Only gender labels are mapped back. Dates and handicaps flow back in their displayed
        /// form.
        /// </summary>
        protected override string ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (_pickerType == PickerType.Gender)
            {
                return ConvertStringToGenderCode(value);
            }
            else
            {
                return value;
            }
        }
        
        private string ConvertDateToShortPattern(string dateTimeString)
        {
            // An unset date shows as an empty field. DateTime.Parse uses the current culture and
            // throws on text it cannot parse.
            if (string.IsNullOrEmpty(dateTimeString))
            {
                return string.Empty;
            }
            DateTime dt = DateTime.Parse(dateTimeString);
            string convertedDt = dt.ConvertToString();
            return convertedDt;
        }

        private string ConvertGenderCodeToString(string genderCode)
        {
            // A null or blank code shows an empty field.
            if (string.IsNullOrWhiteSpace(genderCode))
            {
                return string.Empty;
            }
            else if (genderCode.Equals("male", StringComparison.OrdinalIgnoreCase))
            {
                return Strings.PlayerGenderMale;
            }
            else if (genderCode.Equals("female", StringComparison.OrdinalIgnoreCase))
            {
                return Strings.PlayerGenderFemale;
            }

            // Any other non-blank code throws, and the exception leaves Convert. For example,
            // "other" throws, while "MALE" matches, because the comparison ignores case.
            throw new ArgumentOutOfRangeException(nameof(genderCode), genderCode, "Unknown gender code!");
        }

        private string ConvertHandicapToString(string handicap)
        {
            // A null or empty handicap shows as empty. Other text is parsed with
            // ConvertTextToHandicap and formatted back with ToHandicapText, so the field shows the
            // normalized handicap text.
            return handicap.IsNullOrEmpty() ? string.Empty : handicap.ConvertTextToHandicap().ToHandicapText();
        }

        private string ConvertStringToGenderCode(string value)
        {
            // Female is checked first, and both comparisons against the localized labels ignore
            // case. Text matching neither label, including an empty string, is returned unchanged.
            if (value.Equals(Strings.PlayerGenderFemale, StringComparison.OrdinalIgnoreCase))
            {
                return "female";
            }
            else if (value.Equals(Strings.PlayerGenderMale, StringComparison.OrdinalIgnoreCase))
            {
                return "male";
            }
            else
            {
                return value;
            }
        }
    }
}

/*
 * Turns the gender codes "male" and "female" into localized display strings for bindings; null,
 * empty or whitespace input gives an empty string.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Converters
{
    public class GenderCodeToStringConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                switch (value)
                {
                    case "male":
                        return Strings.PlayerGenderMale;
                    case "female":
                        return Strings.PlayerGenderFemale;
                    default:
                        // Matching is exact and case sensitive, so "Male" or any other non-blank
                        // code throws ArgumentOutOfRangeException.
                        throw new ArgumentOutOfRangeException(nameof(value), value, "Unknown gender code!");
                }
            }
            return string.Empty;
        }
    }
}

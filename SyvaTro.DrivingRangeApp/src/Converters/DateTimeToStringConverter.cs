/*
 * Formats a nullable date for bindings with the current culture's short date pattern rather than
 * the culture argument, and shows null as an empty string.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace SyvaTro.DrivingRangeApp.Converters
{
	public class DateTimeToStringConverter : MvxValueConverter<DateTime?, string>
	{
		protected override string Convert(DateTime? value, Type targetType, object parameter, CultureInfo culture)
		{
            var format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            return value == null ? string.Empty : value.Value.ToString(format);
		}
	}
}

using System;
using System.Globalization;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Removes the seconds from a DateTime object (i.e. 1/1/2020 13:37:12 => 1/1/2020 13:37:00)
        /// </summary>
        /// <param name="reference">Reference</param>
        /// <returns>A new DateTime object without seconds</returns>
        public static DateTime RemoveSeconds(this DateTime reference)
        {
            // Milliseconds are dropped too, and the Kind becomes Unspecified, so UTC or Local is
            // not kept.
            return new DateTime(reference.Year, reference.Month, reference.Day, reference.Hour, reference.Minute, 0);
        }

        /// <summary>
        /// Convert the DateTime to a string using the datetime format provided by CultureInfo.
        /// </summary>
        /// <returns> The output string like "28.04.2021" </returns>
        public static string ConvertToString(this DateTime reference)
        {
            // Output depends on the current culture, so the same date formats differently on
            // different devices.
            return reference.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
        }
    }
}

/*
 * Formats the average and longest drive distances for a player stats tile, or shows gray dashes
 * for an empty tile. Values are fixed at construction. Titles come from the localized strings and
 * are raised again by NotifyChangedLanguage.
 */
using System;
using System.Drawing;
using System.Globalization;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Models.Player
{
    public class DrivesStatsModel : BaseStatsModel, ILanguageChanged, IEmptyAware
    {
        public Color TextColor { get; } = Colors.SyvaTroOrange;

        public DrivesStatsModel(float average, float longest, bool isEmpty = false)
        {
            IsEmpty = isEmpty;

            if (isEmpty)
            {
                TextColor = Colors.LightGrayTextColor;
                AverageDriveValue = "-";
                LongestDriveValue = "-";
            }
            else
            {
                // Rounded to one decimal and formatted in the current culture. For example, 231.46
                // gives "231.5", or "231,5" where a comma is the decimal separator.
                AverageDriveValue = Math.Round(average, 1).ToString(CultureInfo.CurrentCulture);
                LongestDriveValue = Math.Round(longest, 1).ToString(CultureInfo.CurrentCulture);
            }
        }

        public string Unit => UnitText;

        /// <summary>
        /// Static and shared by every instance, so Unit reads null until this is set, and changing
        /// it raises no notification.
        /// </summary>
        public static string UnitText { get; set; }

        public string Title => Strings.DriveTileText;

        public string AverageDriveTitle => Strings.DriveNumbersViewModel_AverageDriveTitle;

        public string LongestDriveTitle => Strings.DriveNumbersViewModel_LongestDriveTitle;

        public string AverageDriveValue { get; }

        public string LongestDriveValue { get; }


        /// <summary>
        /// Builds a new instance on each read.
        /// </summary>
        public static DrivesStatsModel Empty => new DrivesStatsModel(0f, 0f, true);

        /// <summary>
        /// Only the titles are raised again; the values and Unit keep what they showed.
        /// </summary>
        public void NotifyChangedLanguage()
        {
            RaisePropertyChanged(() => Title);
            RaisePropertyChanged(() => AverageDriveTitle);
            RaisePropertyChanged(() => LongestDriveTitle);
        }
    }
}

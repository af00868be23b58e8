/*
 * Copies club data into gapping entries or onto another club model. Both overloads do nothing when
 * either argument is null. Properties they do not list keep their previous values.
 */
using SyvaTro.DrivingRangeApp.Models.Activity;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class ActivityReportExtensions
    {
        public static void FromClubModel(this PracticeReportCard.GappingModel.ClubGapping gappingModel,
            BaseClubModel clubModel)
        {
            if (gappingModel is null || clubModel is null)
            {
                return;
            }

            gappingModel.ClubName = clubModel.ClubName;
            // The int cast drops any fraction. For example, an average carry of 152.7 becomes 152.
            gappingModel.ClubAverage = (int)clubModel.AverageCarryValue;
            gappingModel.ClubAverageMetric = clubModel.AverageCarryUnit;
            // Every copied entry starts with a gapping value of -1. Nothing here computes another
            // value.
            gappingModel.GappingValue = -1;
            gappingModel.ClubColor = clubModel.Color;
        }

        /// <summary>
        /// Overwrites the target's name, carry, consistency, color, score, shot count and chart
        /// fields in place from fromClubModel.
        /// </summary>
        public static void FromClubModel(this BaseClubModel clubModel, BaseClubModel fromClubModel)
        {
            if (clubModel is null || fromClubModel is null)
            {
                return;
            }

            clubModel.ClubName = fromClubModel.ClubName;

            clubModel.AverageCarryValue = fromClubModel.AverageCarryValue;
            clubModel.AverageCarryUnit = fromClubModel.AverageCarryUnit;
            clubModel.AverageCarryTitle = fromClubModel.AverageCarryTitle;

            clubModel.ConsistencyValue = fromClubModel.ConsistencyValue;
            clubModel.ConsistencyUnit = fromClubModel.ConsistencyUnit;

            clubModel.Color = fromClubModel.Color;
            clubModel.ScoreValue = fromClubModel.ScoreValue;
            clubModel.ScoreUnit = fromClubModel.ScoreUnit;
            clubModel.ShotCount = fromClubModel.ShotCount;
            clubModel.ShotDistributionChart = fromClubModel.ShotDistributionChart;
        }
    }
}

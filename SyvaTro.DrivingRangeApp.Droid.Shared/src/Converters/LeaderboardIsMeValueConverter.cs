/*
 * Three bool converters that return Android style resource ids for a leaderboard entry. True
 * selects the current-player style and false the ordinary row style, for the row, its score and
 * its score unit in turn.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    /// <summary>
    /// The int result is a style id from the generated Resource class, not a colour or size. The
    /// binding target applies it.
    /// </summary>
    public class LeaderboardIsMeValueConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Resource.Style.GamesLeaderboard_CurrentPlayer : Resource.Style.GamesLeaderboard_Row;
        }
    }

    public class LeaderboardIsMeScoreValueConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Resource.Style.GamesLeaderboard_CurrentPlayer_Score : Resource.Style.GamesLeaderboard_Row_Score;
        }
    }

    public class LeaderboardIsMeScoreUnitValueConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Resource.Style.GamesLeaderboard_CurrentPlayer_Score_Unit : Resource.Style.GamesLeaderboard_Row_Score_Unit;
        }
    }
}

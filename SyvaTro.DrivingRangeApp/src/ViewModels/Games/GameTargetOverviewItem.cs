/*
 * Plain data for one target in a game overview: identifiers and display text, a numeric distance
 * and a list of point values, all freely settable and raising no change notifications.
 */
namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
    using System.Collections.Generic;

    /// <summary>
    /// Overview item for a game target.
    /// </summary>
    public class GameTargetOverviewItem
    {
        public string Id { get; set; }

        public string TargetName { get; set; }

        public string TargetNumber { get; set; }

        public string Title { get; set; }

        public double Distance { get; set; }

        public string PointString { get; set; }

        public List<int> Points { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.Models.Strokes
{
	/// <summary>
	/// Controls which strokes the manager draws and how: grouping, carry or total, normalised data,
	/// colours and layers.
	/// </summary>
	public class StrokeCollectionSettings
	{
        /// <summary>
        /// What strokes to show as shots in the list
        /// </summary>
        public StrokeCollectionGroupingSettings GroupBy { get; set; }

        /// <summary>
        /// Should normalized values be used?
        /// </summary>
        public bool Normalized { get; set; }

        /// <summary>
        /// Should total be used instead of carry?
        /// </summary>
        public bool Total { get; set; }

        /// <summary>
        /// Should the full trajectory be shown?
        /// </summary>
        public bool ShowFinalTrajectory { get; set; }

        /// <summary>
        /// Adds an ellipse to the shots showing dispersion.
        /// </summary>
        public bool ShowDispersionEllipse { get; set; } = true;

        /// <summary>
        /// this determines wether to add the last ball
        /// </summary>
        public bool ShowFinalBallDrawing { get; set; } = true;

        /// <summary>
        /// If always shown in background or can be shown in front of skia overlays
        /// </summary>
        public bool AddBallDrawingsOnForegroundLayer { get; set; } = true;

        /// <summary>
        /// Draws the balls as Skia overlays instead of overlay views
        /// </summary>
        public bool UseSkiaBallDrawings { get; set; }

        /// <summary>
        /// If true, will use the club parameter instead of the central club parameter.
        /// Good for use in the activity detail, where we can select a club from the header
        /// </summary>
        public bool UseClubFromSettings { get; set; }

        /// <summary>
        /// When the config needs a different club, when shown
        /// For example the detail pages
        /// </summary>
        public Club? SelectedClub { set; get; }

        /// <summary>
        /// All the showed clubs 
        /// </summary>
        public IEnumerable<Club?> UsedClubs{ get; set; }

		/// <summary>
		/// Player color for the game stroke
		/// </summary>
		public Func<string, Color> GetBallColor { get; set; }
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
	/// <summary>
	/// Everything one finished game's result pages need; the same instance is handed to the pager
	/// and both child pages.
	/// </summary>
	public class ActivityGameResultParameter : IActivityNavigation
	{
		/// <summary>
		/// Gets or sets the typeId.
		/// </summary>
		public string Type { get; set; }

		/// <summary>
		/// Returns the overview type
		/// </summary>
		public string ActivityType { get; set; }

		/// <summary>
		/// Activity Kind - ex. NORMAL/DEMO
		/// </summary>
		public string Kind { get; set; }

		/// <summary>
		/// Gets or sets the site id.
		/// </summary>
		public string SiteId { get; set; }

		/// <summary>
		/// Gets or sets the activity date.
		/// </summary>
		public DateTimeOffset ActivityDate { get; set; }

		/// <summary>
		/// Gets or sets the activity game.
		/// </summary>
		public Game Game { get; set; }

		/// <summary>
		/// Gets or sets the activity score events.
		/// </summary>
		public List<PlayerScoreUpdatedEventArgs> ScoreEvents { get; set; }

		/// <summary>
		/// Gets or sets the courseService.
		/// </summary>
		public ICourseService CourseService { get; set; }

		/// <summary>
		/// Gets or sets the activity game rendering.
		/// </summary>
		public GameRendering GameRendering { get; set; }

		/// <summary>
		/// Gets or sets the activity gametemplate.
		/// </summary>
		public IGameTemplate GameTemplate { get; set; }

		/// <summary>
		/// Gets or sets the list of activity targets.
		/// </summary>
		public List<Target> Targets { get; set; }

		/// <summary>
		/// Gets or sets The bay used for the activity
		/// </summary>
		public Bay Bay { get; set; }

		/// <summary>
		/// Gets or sets the accompanying strokes
		/// </summary>
		public List<StrokeWrapper> Strokes { get; set; }

		/// <summary>
		/// Gets or sets the playercolor
		/// </summary>
		public Color PlayerColor { get; set; }

		/// <summary>
		/// Gets or sets the player id
		/// </summary>
		public string PlayerId { get; set; }

		/// <summary>
		/// Gets or sets the activity info box value
		/// </summary>
		public string ActivityInfoBoxValue { get; set; }

		/// <summary>
		/// Gets or sets the leaderboard data
		/// </summary>
		public IEnumerable<ActivityDataLeaderBoard> Leaderboard { get; set; }

		/// <summary>
		/// Gets or sets if debug is enabled
		/// </summary>
		public bool IsDebugEnabled { get; set; }
	}
}

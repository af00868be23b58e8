/*
 * Guards stroke handling against a missing stroke or game, and against a game that is not running.
 * It also tells whether a measurement falls at or after a bay's start time. Both methods are
 * static and share no state.
 */
using System;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Services
{
	public static class StrokeEvaluator
	{
		public static void EnsureStrokePrerequisites(StrokeWrapper stroke, Game game)
		{
			if (stroke == null)
				throw new ArgumentNullException(nameof(stroke));

			if (game == null)
				throw new ArgumentNullException(nameof(game));

			if (game.BayStartTime == default)
				throw new InvalidOperationException("BayStartTime is default value");

			if (game.IsStarted == false)
				throw new InvalidOperationException("Game is not started");

			if (game.GameFinished)
				throw new InvalidOperationException("Game is finished");
		}

		/// <summary>
		/// Both times pass through the same RemoveSeconds step before they are compared, and equal
		/// results count as in time.
		/// </summary>
		public static bool CheckStrokeTime(DateTime measurementTime, DateTime bayStartTime)
		{
			var time = measurementTime.RemoveSeconds();
			var startTime = bayStartTime.RemoveSeconds();

			return time >= startTime;
		}
	}
}

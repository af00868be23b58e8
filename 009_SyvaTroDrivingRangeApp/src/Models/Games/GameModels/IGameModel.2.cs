using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Skia.Courses;
using SyvaTro.DrivingRangeApp.Skia.Trajectories.Courses;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameModels
{
    /// <summary>
    /// Drives the rendering of one game view: live trajectories, measurements, targets and score
    /// updates.
    /// </summary>
    public interface IGameModel
    {
        GameRenderingType GameRenderingType { get; }
        TrajectoryCourseModel CourseModel { get; }
        void InitializeView(Bay bay);
        void UpdateLiveTrajectory(LiveTrajectory liveTrajectory);
        /// <summary>
        /// The start time is supplied by the caller rather than taken when the trajectory is added.
        /// </summary>
        void AddLiveTrajectory(LiveTrajectory liveTrajectory, System.DateTime startTime);
        void OnMeasurement(StrokeWrapper stroke);
        void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper stroke);
        void OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper stroke);
        void UpdateTargets(List<Target> targets, List<PlayerScoreUpdatedEventArgs> scoreEvents);
        /// <summary>
        /// Switches between carry and total distance, following the carry and total illustrations a
        /// game template offers.
        /// </summary>
        void UpdateDistanceMode(bool isTotalGame);
        void PlayerScoreUpdated(PlayerScoreUpdatedEventArgs args);
        void SetCurrentGame(Game currentGame);
        /// <summary>
        /// Clears what the model currently shows.
        /// </summary>
        void Clear();
    }
}

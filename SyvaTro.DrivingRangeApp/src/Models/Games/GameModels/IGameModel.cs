using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions;
using System.Timers;
using System;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Models.Games.CourseModels;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameModels
{
    /// <summary>
    /// Contract between live shot events and a game mode. Implementations in this code push
    /// rendering changes to the main thread, so callers may invoke these methods from other
    /// threads.
    /// </summary>
    public partial interface IGameModel
    {
        /// <summary>
        /// Called when new live trajectory data is available during a live shot
        /// </summary>
        /// <param name="liveTrajectory">The data</param>
        void UpdateLiveTrajectory(LiveTrajectory liveTrajectory);

        /// <summary>
        /// Called when a live shot has been completed and the live tracked data should be added to the final rendering
        /// </summary>
        /// <param name="liveTrajectory">The data</param>
        /// <param name="startTime">Shot start time</param>
        void AddLiveTrajectory(LiveTrajectory liveTrajectory, System.DateTime startTime);

        /// <summary>
        /// Called when new measurements arrive
        /// </summary>
        /// <param name="stroke"></param>
        void OnMeasurement(StrokeWrapper stroke);

        /// <summary>
        /// The animation on the final rendering has completed
        /// </summary>
        /// <param name="stroke">The stroke containing the total carry distance</param>
        void OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper stroke);

        /// <summary>
        /// The animation on the live rendering has completed
        /// </summary>
        /// <param name="stroke">The stroke containing the carry distance</param>
        void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper stroke);

        /// <summary>
        /// The service message containing distance mode has been changed
        /// </summary>
        /// <param name="isTotalGame">True if total distance</param>
        void UpdateDistanceMode(bool isTotalGame);

        /// <summary>
        /// Sets the bay used for the view and for distances to targets. Call it before targets or
        /// score events that need the bay arrive.
        /// </summary>
        void InitializeView(Bay bay);

    }

    /// <summary>
    /// Carries a new distance for the item with the given id. Both values are fixed at
    /// construction.
    /// </summary>
    public class DistanceChangedEventArgs : System.EventArgs
    {
        public System.Guid Id
        {
            get;
        }
        public int Distance
        {
            get;
        }

        public DistanceChangedEventArgs(int distance, System.Guid id)
        {
            Id = id;
            Distance = distance;
        }
    }
}

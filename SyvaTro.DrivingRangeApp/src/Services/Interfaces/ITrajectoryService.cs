/*
 * Declares queries on live trajectories keyed by Guid. They give the start time, whether the carry
 * or total animation has finished, the current distance, and which trajectories are running.
 */
using System;
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.ViewModels;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Logic used for checking if a live trajectory is running.
    /// </summary>
    public interface ITrajectoryService
    {
        DateTime GetLiveTrajectoryLocalStartTime(Guid id);

        bool IsLiveTrajectoryTotalAnimationFinished(Guid id);

        bool IsLiveTrajectoryCarryAnimationFinished(Guid id);
        
        bool IsAnyLiveTrajectoryRunning { get; }
        
        List<Guid> RunningLiveTrajectories { get; }

        /// <summary>
        /// The distance is returned as an int.
        /// </summary>
        int GetCurrentDistanceOfLiveTrajectory(Guid guid);
    }
}

using System;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings;

namespace SyvaTro.DrivingRangeApp.Models.Trajectories
{
    /// <summary>
    /// A course view that also flies the balls: live flights while a shot is in the air, the
    /// measured trajectory once the stroke is final.
    /// </summary>
    public class TrajectoryCourseModel : BaseCourseModel
    {
        private readonly TrajectoryRendering _trajectoryRendering;

        public TrajectoryCourseModel(TrajectoryRendering rendering, ICourseService courseService) : base(rendering, courseService)
        {
            _trajectoryRendering = rendering;
        }

        public void UpdateLiveTrajectory(LiveTrajectory liveTrajectory)
        {
            _trajectoryRendering.UpdateLiveTrajectory(liveTrajectory);
        }

        public void AddLiveTrajectory(LiveTrajectory liveTrajectory, DateTime startTime)
        {
            _trajectoryRendering.AddLiveTrajectory(liveTrajectory, startTime);
        }

        /// <summary>
        /// A null stroke (the shown one was deleted) clears the flights.
        /// </summary>
        public void OnMeasurement(StrokeWrapper stroke, bool isShowingTotal)
        {
            if (stroke == null)
            {
                ClearTrajectories();
                return;
            }

            _trajectoryRendering.OnFinalMeasurement(stroke.Id, stroke.SiteMeasurement.BallTrajectory, isShowingTotal);
        }

        public void ClearTrajectories()
        {
            _trajectoryRendering.ClearTrajectories();
        }
    }
}

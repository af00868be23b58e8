/*
 * Course model for the dispersion view. It adds nothing to the trajectory course model except
 * reporting a top view type.
 */
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Dispersion
{
    public class PracticeDispersionCourseModel : TrajectoryCourseModel
    {
        /// <summary>
        /// The value is fixed per class, so every instance reports the top view.
        /// </summary>
        public override ViewType ViewType => ViewType.Top;

        public PracticeDispersionCourseModel(TrajectoryRendering rendering, ICourseService courseService) : base(rendering, courseService)
        {
        }
    }
}

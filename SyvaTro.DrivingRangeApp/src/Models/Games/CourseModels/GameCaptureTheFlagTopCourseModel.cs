/*
 * Configures a top-view course model for the capture-the-flag game. It passes a dispersion
 * rendering and the course service to TrajectoryCourseModel and reports ViewType.Top as its view.
 */
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings;

namespace SyvaTro.DrivingRangeApp.Models.Games.CourseModels
{
    public class GameCaptureTheFlagTopCourseModel : TrajectoryCourseModel
    {
        public override ViewType ViewType => ViewType.Top;

        public GameCaptureTheFlagTopCourseModel(DispersionRendering rendering, ICourseService courseService) : base(rendering,
            courseService)
        {
        }
    }
}

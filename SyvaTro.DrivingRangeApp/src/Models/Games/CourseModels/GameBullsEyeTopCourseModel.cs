/*
 * Configures a top-view course model for the bulls-eye game. It passes a dispersion rendering and
 * the course service to TrajectoryCourseModel and reports ViewType.Top as its camera view.
 */
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings;

namespace SyvaTro.DrivingRangeApp.Models.Games.CourseModels
{
    public class GameBullsEyeTopCourseModel : TrajectoryCourseModel
    {
        public override ViewType ViewType => ViewType.Top;

        public GameBullsEyeTopCourseModel(DispersionRendering rendering, ICourseService courseService) : base(rendering,
            courseService)
        {
        }
    }
}

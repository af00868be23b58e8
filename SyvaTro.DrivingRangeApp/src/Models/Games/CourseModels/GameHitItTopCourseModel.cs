/*
 * Configures the top-view course model for the hit-it game, which HitItModel creates for HitItTop.
 * It passes a dispersion rendering to TrajectoryCourseModel and reports ViewType.Top.
 */
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings;

namespace SyvaTro.DrivingRangeApp.Models.Games.CourseModels
{
    public class GameHitItTopCourseModel : TrajectoryCourseModel
    {
        public override ViewType ViewType => ViewType.Top;

        public GameHitItTopCourseModel(DispersionRendering rendering, ICourseService courseService) : base(rendering,
            courseService)
        {
        }
    }
}

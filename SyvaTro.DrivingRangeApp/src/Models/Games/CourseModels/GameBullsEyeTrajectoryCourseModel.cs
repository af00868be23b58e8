/*
 * Configures a down-the-line course model for the bulls-eye game. It hands a trajectory rendering
 * and the course service to TrajectoryCourseModel and reports ViewType.DownTheLine as its camera
 * view.
 */
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings;
using SyvaTro.Graphics3D;

namespace SyvaTro.DrivingRangeApp.Models.Games.CourseModels
{
    public class GameBullsEyeTrajectoryCourseModel : TrajectoryCourseModel
    {
        public override ViewType ViewType => ViewType.DownTheLine;

        public GameBullsEyeTrajectoryCourseModel(TrajectoryRendering rendering, ICourseService courseService) : base(rendering,
            courseService)
        {
        }
    }
}

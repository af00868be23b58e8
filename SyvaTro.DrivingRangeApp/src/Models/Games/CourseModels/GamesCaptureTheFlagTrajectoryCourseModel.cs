/*
 * Configures a down-the-line course model for the capture-the-flag game. It hands a trajectory
 * rendering and the course service to TrajectoryCourseModel and reports ViewType.DownTheLine as
 * its view.
 */
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings;

namespace SyvaTro.DrivingRangeApp.Models.Games.CourseModels
{
    public class GamesCaptureTheFlagTrajectoryCourseModel : TrajectoryCourseModel
    {
        public override ViewType ViewType => ViewType.DownTheLine;

        public GamesCaptureTheFlagTrajectoryCourseModel(TrajectoryRendering rendering, ICourseService courseService) : base(rendering,
            courseService)
        {
        }
    }
}

using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings;

namespace SyvaTro.DrivingRangeApp.Models.Games.CourseModels
{
    /// <summary>
    /// The same as the normal TrajectoryCourseModel, except it uses a different camera position.
    /// </summary>
    public class GameHitItTrajectoryCourseModel : TrajectoryCourseModel
    {
        /// <summary>
        /// The GamesHitIt view type is what selects the different camera position.
        /// </summary>
        public override ViewType ViewType => ViewType.GamesHitIt;

        public GameHitItTrajectoryCourseModel(TrajectoryRendering rendering,
            ICourseService courseService) : base(rendering, courseService)
        {
        }
    }
}

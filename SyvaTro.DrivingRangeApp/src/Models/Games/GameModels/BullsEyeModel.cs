/*
 * Sets up the bull's-eye game: it picks a top-view dispersion rendering or a trajectory rendering
 * based on the rendering type. It then builds a stroke manager that shows each game's last stroke
 * only, using total distance and colored by player.
 */
using System;
using SyvaTro.DrivingRangeApp.Models.Games.CourseModels;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Skia.Renderings;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Microsoft.Extensions.Logging;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameModels
{
    public class BullsEyeModel : BaseGameModel
    {
        public BullsEyeModel(GameRenderingType type, ICourseService courseService, IMeasurementValueService measurementValueService, ILogger logger, Func<string, string> titleForTargetFunc)
            : base(type, measurementValueService, titleForTargetFunc)
        {
            // Only BullsEyeTop gets the dispersion course model; every other type passed in gets
            // the trajectory course model.
            if (type == GameRenderingType.BullsEyeTop)
            {
                CourseModel = new GameBullsEyeTopCourseModel(new DispersionRendering(logger){DebugName = "GameBullsEyeTop"}, courseService);
            }
            else
            {
                CourseModel = new GameBullsEyeTrajectoryCourseModel(new TrajectoryRendering(logger){DebugName = "GameBullsEyeTrajectory"}, courseService);
            }

            // Only the last stroke per game is kept, as total distance without normalization; the
            // final trajectory is drawn only outside top views, and each ball takes its player's
            // color.
            var settings = new StrokeCollectionSettings
            {
                GroupBy = StrokeCollectionGroupingSettings.GamesLastStrokeOnly,
                Total = true,
                Normalized = false,
                ShowDispersionEllipse = false,
                ShowFinalTrajectory = !type.IsTopViewRendering(),
                AddBallDrawingsOnForegroundLayer = true,
                UseSkiaBallDrawings = true,
                GetBallColor = GetPlayerColorFromId
            };

            // The manager shares the course model's rendering, so strokes and target overlays
            // appear on the same surface.
            StrokeCollectionManager = new StrokeCollectionManager(CourseModel.Rendering, settings);
        }
    }
}

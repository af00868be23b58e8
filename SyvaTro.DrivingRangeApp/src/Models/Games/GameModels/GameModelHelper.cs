/*
 * Maps a game rendering type to the game model that handles it: each bull's-eye, capture-the-flag
 * and hit-it type gets its own model class. The type is passed through unchanged, so each model
 * can choose its top-view or trajectory course model. The trajectory service goes only to
 * HitItModel, and the property info service only to CaptureTheFlagModel. Any type outside the six
 * handled cases falls back to a top-view bull's-eye model.
 */
using System;
using Microsoft.Extensions.Logging;
using SyvaTro.DrivingRangeApp.Models.Games.CourseModels;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Skia.Renderings;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameModels
{
    public static class GameModelHelper
    {
        public static IGameModel GetCourseModelForType(GameRenderingType type, ICourseService courseService, ITrajectoryService trajectoryService, IMeasurementValueService measurementValueService, IPropertyInfoService propertyInfoService, ILogger logger, Func<string, string> titleForTargetFunc)
        {
            // Top and trajectory variants of the same game build the same class; only the type
            // argument differs.
            switch (type)
            {
                case GameRenderingType.BullsEyeTop:
                    return new BullsEyeModel(type, courseService, measurementValueService, logger, titleForTargetFunc);
                case GameRenderingType.CaptureTop:
                    return new CaptureTheFlagModel(type, courseService, propertyInfoService, measurementValueService, logger, titleForTargetFunc);
                case GameRenderingType.HitItTop:
                    return new HitItModel(type, courseService, trajectoryService, measurementValueService, logger, titleForTargetFunc);
                case GameRenderingType.BullsEyeTrajectory:
                    return new BullsEyeModel(type, courseService, measurementValueService, logger, titleForTargetFunc);
                case GameRenderingType.CaptureTrajectory:
                    return new CaptureTheFlagModel(type, courseService, propertyInfoService, measurementValueService, logger, titleForTargetFunc);
                case GameRenderingType.HitItTrajectory:
                    return new HitItModel(type, courseService, trajectoryService, measurementValueService, logger, titleForTargetFunc);
            }

            // Reached for any type not listed above, and it always uses BullsEyeTop, not the type
            // that was requested.
            return new BullsEyeModel(GameRenderingType.BullsEyeTop, courseService, measurementValueService, logger, titleForTargetFunc);
        }
    }
}

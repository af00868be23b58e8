/*
 * Describes the game state a game model holds: which rendering and course model it uses, plus
 * calls that load targets with their score events, apply one score update, set the current game
 * and reset everything.
 */
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Models.Trajectories;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameModels
{
    public partial interface IGameModel
    {
        GameRenderingType GameRenderingType { get; }
        TrajectoryCourseModel CourseModel { get; }
        void UpdateTargets(List<Target> targets, List<PlayerScoreUpdatedEventArgs> scoreEvents);
        void PlayerScoreUpdated(PlayerScoreUpdatedEventArgs args);
        void SetCurrentGame(Game currentGame);
        void Clear();
    }
}

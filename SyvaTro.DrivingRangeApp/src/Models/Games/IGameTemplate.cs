using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Events.Game.Activity;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Models.Games
{
    /// <summary>
    /// How a player's turn is skipped: not at all, for one turn, for a round, or until the skip is
    /// lifted.
    /// </summary>
    public enum SkipType
    {
        DoNotSkip,
        SkipOnce,
        SkipRound,
        SkipIndefinitely
    }

    /// <summary>
    /// Describes one game type: its assets, settings, scoring and ranking rules, and how scores are
    /// formatted for display.
    /// </summary>
    public interface IGameTemplate
    {
        /// <summary>
        /// Revision number of the game e.g. when we need to use a different scoring algorithm
        /// This is saved with the game so that any historical scores are viewed or calculated correctly
        /// </summary>
        int GameRevision { get; }
        string GameType { get; }
        string GameName { get; }
        Type LobbyViewModelType { get; }
        Type ViewModelType { get; }
        Func<ActivityOnboardingParameters, Task> CallbackWhenStarting { get; }
        string GameImageResourceName { get; }
        string GameLogoResourceName { get; }
        string GameHowToCarryIllustrationName { get; }
        string GameHowToTotalIllustrationName { get; }
        bool GameUsesFlagIcon { get; }
        Func<object, string> Instructions { get; }
        List<IGameSetting> GameSettings { get; set; }
        List<GameRendering> GameRenderings { get; set; }
        bool Available { get; }
        bool UsesTargets { get; }
        bool HasTargetOverview { get; }
        bool UseBallPosition { get; }
        bool ShowSecondaryWinner { get; }
        string ScoreUnit { get; }
        string ScoreShortUnit { get; }
        string MaxScoreString { get; }
        string ActivityInfoBoxPrimaryTitle { get; }
        string ActivityInfoBoxSecondaryTitle { get; }
        bool ActivityShowAllUserStrokes { get; }
        List<OverlayViewType> OverlayViewTypesRemovedInActivity { get; }
        /// <summary>
        /// Scores one stroke; earlier score events and the player list are passed so a score can
        /// depend on what came before.
        /// Games without in-app scoring (the virtual golf templates) keep the defaults of the
        /// scoring members: no score, no rings, players in the order given.
        /// </summary>
        ScoreResult ScoreFromStroke(StrokeWrapper stroke, Bay bay, IEnumerable<Target> targets, List<PlayerScoreUpdatedEventArgs> oldEvents, string formatInfo, List<GamePlayer> players, GamePlayer activePlayer) => null;
        int[] ScoresForTarget(double targetDistance) => Array.Empty<int>();
        int ScoreLevel(int score, List<ScoreItem> playerScores) => 0;
        /// <summary>
        /// Radii of the scoring rings drawn for a target; the earlier score events are passed in
        /// alongside the target and bay.
        /// </summary>
        float[] GetTargetRadii(Target target, Bay bay, List<PlayerScoreUpdatedEventArgs> scoreEvents) => Array.Empty<float>();
        /// <summary>
        /// Ranking is left to each game, because each game scores differently.
        /// </summary>
        List<GamePlayer> RankPlayers(List<GamePlayer> players) => players;
        /// <summary>
        /// The message may change when an earlier score is being updated rather than first
        /// recorded.
        /// </summary>
        string GetMessageForScore(int score, List<ScoreItem> playerScores, bool updateOfPreviousScore) => string.Empty;
        TargetInfo GetTargetInfo(ScoreUpdatedEventArgs args) => null;
        /// <summary>
        /// The score is nullable, so every game has to handle a score that is missing.
        /// </summary>
        int GetFormattedScore(Game game, int? score) => score ?? 0;
        int GetPrimaryScore(Game game, GamePlayer gamePlayer) => 0;
        int GetSecondaryScore(Game game, GamePlayer gamePlayer) => 0;
        /// <summary>
        /// The raw scores sit beside the primary and secondary scores, which may be formatted
        /// differently.
        /// </summary>
        int GetRawPrimaryScore(Game game, GamePlayer gamePlayer) => 0;
        int GetRawSecondaryScore(Game game, GamePlayer gamePlayer) => 0;
        string ActivityInfoBoxFormattedValue(List<PlayerScoreUpdatedEventArgs> scoreEvents, string playerId) => string.Empty;
        void ResetGameSettings();
        /// <summary>
        /// Called when the language or unit changes, so strings and scores that depend on them can
        /// be rebuilt.
        /// </summary>
        void OnLanguageUnitChange();
        IList<LeaderboardRecordTag> Tags { get; set; }
    }
}

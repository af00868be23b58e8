/*
 * A driving-range game template in which each stroke scores its rounded straight-line distance
 * from the first ball position to the carry or total landing position. ScoreFromStroke appends
 * that score to the active player's ScoreItems and returns it with event args carrying the
 * distance and ball coordinates. Ranking, primary score, level and the personal-best message all
 * read back that same list through its maximum, while the secondary score sums it. Unit strings
 * are set in the constructor and again by OnLanguageUnitChange. The target members return
 * zero-filled arrays or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Events.Game.Activity;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Models.Games.Templates;

public class HitItGame : IGameTemplate
{
    private readonly IMeasurementValueService _measurementValueService;
    private readonly ILanguageService _languageService;
    private readonly IUnitSystemInfoService _unitSystemInfoService;
    private readonly IPropertyInfoService _propertyInfoService;

    public HitItGame(
        IMeasurementValueService measurementValueService,
        IPropertyInfoService propertyInfoService,
        ILanguageService languageService,
        IUnitSystemInfoService unitSystemInfoService)
    {
        _measurementValueService = measurementValueService;
        _languageService = languageService;
        _unitSystemInfoService = unitSystemInfoService;
        _propertyInfoService = propertyInfoService;

        // Called after all four fields are assigned because OnLanguageUnitChange reads three of
        // the services; moving it earlier would dereference null fields.
        OnLanguageUnitChange();
    }

    public int GameRevision => 1;

    public string GameType { get; } = ActivityTypeId.TypeIdWithRevision("urn:syvatro:dr:hit-it:");

    public Type LobbyViewModelType { get; } = typeof(GamesLobbyViewModel);

    public Type ViewModelType { get; } = typeof(HitItGameViewModel);

    public string GameName => "HIT IT!";

    public string GameImageResourceName { get; } = "image_home_card_game_hitit";

    public string GameLogoResourceName { get; } = "ic_hit_it";

    public string GameHowToCarryIllustrationName { get; } = "image_hit_it_carry";

    public string GameHowToTotalIllustrationName { get; } = "image_hit_it_total";

    public Func<ActivityOnboardingParameters, Task> CallbackWhenStarting { get; }

    public bool GameUsesFlagIcon { get; }

    public Func<object, string> Instructions => args =>
        Strings.GamesHitItGameInstructions;

    public IList<LeaderboardRecordTag> Tags { get; set; } = Array.Empty<LeaderboardRecordTag>();

    /// <summary>
    /// Default settings use the total position rather than carry and fix shots per round.
    /// ResetGameSettings builds an identical list, so any change here has to be repeated there.
    /// </summary>
    public List<IGameSetting> GameSettings { get; set; } = new List<IGameSetting>
    {
        new GameDistanceOption
        {
            UseTotal = true
        },
        new GameRoundNumberOption(),
        new GameShotsPerRoundOption
        {
            AdjustableByUser = false
        }
    };

    public List<GameRendering> GameRenderings { get; set; } = new()
    {
        new GameRendering(GameRenderingType.HitItTop, MenuType.HitItTopViewSelection, Strings.HitItTopViewTitle, string.Empty),
        new GameRendering(GameRenderingType.HitItTrajectory, MenuType.HitItDownLineViewSelection, Strings.HitItDownTheLineViewTitle, string.Empty),
    };

    public bool Available { get; } = true;

    public string ActivityInfoBoxPrimaryTitle => Strings.GamesHitItActivityBoxPrimaryTitle;

    public string ActivityInfoBoxSecondaryTitle => Strings.GamesHitItActivityBoxSecondaryTitle;

    public bool ActivityShowAllUserStrokes => true;

    /// <summary>
    /// A new list is built on every read.
    /// </summary>
    public List<OverlayViewType> OverlayViewTypesRemovedInActivity =>
        new()
        {
            OverlayViewType.HitItDistanceMarkerView
        };

    public bool UsesTargets { get; }

    public bool HasTargetOverview { get; }

    public bool UseBallPosition { get; }

    public bool ShowSecondaryWinner { get; } = true;

    public string ScoreUnit { get; private set; }

    public string ScoreShortUnit { get; private set; }

    public string MaxScoreString => "999";

    public List<GamePlayer> RankPlayers(List<GamePlayer> players)
    {
        // The best single score ranks highest, and a player with no scores counts as 0. Ties go to
        // the earlier AddedToBayTime. For example, if A has [120, 150] and B has [150], both rank
        // on 150, and whoever joined the bay first comes first.
        return players
            .OrderByDescending(p => p.ScoreItems.Any() ? p.ScoreItems.Max(x => x.Value) : 0)
            .ThenBy(p => p.AddedToBayTime)
            .ToList();
    }

    public ScoreResult ScoreFromStroke(StrokeWrapper stroke, Bay bay, IEnumerable<Target> targets,
        List<PlayerScoreUpdatedEventArgs> oldEvents, string formatInfo, List<GamePlayer> players,
        GamePlayer activePlayer)
    {
        // Only the exact string "Total" selects the total landing position. Any other value, null
        // included, uses the carry position.
        var strokeBallPosition = formatInfo == "Total" ? stroke?.SiteTotalBallPosition : stroke?.SiteCarryBallPosition;

        var firstBallPosition = stroke?.SiteFirstBallPosition;

        // A null stroke or a missing position yields null, and no score item is added for that
        // stroke.
        if (strokeBallPosition == null || firstBallPosition == null)
            return null;

        var ballPosition = strokeBallPosition.Value;
        var distance = (firstBallPosition.Value).DistanceTo(ballPosition);
        // Midpoints round away from zero: a distance of 152.5 scores 153, whereas the default
        // banker's rounding would give 152.
        var score = (int)Math.Round(distance, MidpointRounding.AwayFromZero);
        // activePlayer must not be null. The new item is added before the event args are built, so
        // their ScoreItems include this stroke.
        var playerItems = activePlayer.ScoreItems;

        playerItems.Add(new ScoreItem(score));

        // Score holds the rounded integer, while Distance and the serialized HitItGameScoreDetails
        // payload keep the unrounded distance and the landing coordinates.
        return new ScoreResult
        {
            Score = score,
            EventArgs = new ScoreUpdatedEventArgs
            {
                PlayerId = activePlayer.PlayerId,
                Score = score,
                ScoreItems = playerItems,
                StrokeId = stroke.Id,
                Distance = distance,
                Payload = JToken.FromObject(new HitItGameScoreDetails
                {
                    Distance = distance,
                    BallX = ballPosition.X,
                    BallY = ballPosition.Y,
                    BallZ = ballPosition.Z
                })
            }
        };
    }

    public int ScoreLevel(int score, List<ScoreItem> playerScores)
    {
        // Level is decided from the list alone by comparing its last entry with all earlier ones.
        // A first stroke gives 0.
        if (playerScores.Count <= 1)
            return 0;
        // Only a strictly greater new best gives 1. For example, [100, 140, 145] gives 1, but
        // [100, 140, 140] gives 0.
        if (playerScores.Last().Value <= playerScores.Take(playerScores.Count - 1).Max(x => x.Value))
            return 0;
        return 1;
    }

    public float[] GetTargetRadii(Target target, Bay bay, List<PlayerScoreUpdatedEventArgs> scoreEvents)
    {
        // Both target members return three zeros, since this game keeps UsesTargets false.
        return new float[3];
    }

    public int[] ScoresForTarget(double targetDistance)
    {
        return new int[3];
    }

    /// <summary>
    /// Get activity info box string.
    /// </summary>
    /// <param name="scoreEvents">Activity events</param>
    /// <param name="playerId">Player id</param>
    /// <returns>Activity info string</returns>
    public string ActivityInfoBoxFormattedValue(List<PlayerScoreUpdatedEventArgs> scoreEvents, string playerId) =>
        FormatDistanceHelper.FormatToDistanceInt(
            _measurementValueService,
            scoreEvents
                .Where(x => x.Player.PlayerId == playerId)
                .Sum(x => x.ScoreUpdatedEventArgs.Score)!.Value).ToString();

    /// <summary>
    /// Gets a message with the score, used in animations or overlays.
    /// </summary>
    /// <param name="score">The current score.</param>
    /// <param name="updateOfPreviousScore">If the event is to update the score, because of a non-improvement.</param>
    /// <returns>A message to be displayed.</returns>
    public string GetMessageForScore(int score, List<ScoreItem> playerScores, bool updateOfPreviousScore)
    {
        // The text is shown when there are at least two scores and this score equals the maximum.
        // Ties count here, unlike in ScoreLevel: with [140, 140] and score 140, the text is shown
        // while the level is 0. A null or single-item list gives an empty string.
        return playerScores is not null && playerScores.Count > 1 && playerScores.Max(x => x.Value) == score
            ? Strings.GamesHitItPersonalBestText
            : string.Empty;
    }

    /// <summary>
    /// Gets info for the performance target.
    /// </summary>
    /// <param name="args">The event with the score.</param>
    /// <returns>The info to be displayed.</returns>
    public TargetInfo GetTargetInfo(ScoreUpdatedEventArgs args)
    {
        return null;
    }

    /// <summary>
    /// Reset game settings to default.
    /// </summary>
    public void ResetGameSettings()
    {
        // Replaces the list with a new instance rather than clearing the existing one, so any
        // earlier reference to the old list keeps its old contents.
        GameSettings = new List<IGameSetting>()
        {
            new GameDistanceOption
            {
                UseTotal = true
            },
            new GameRoundNumberOption(),
            new GameShotsPerRoundOption
            {
                AdjustableByUser = false
            }
        };
    }

    /// <summary>
    /// Get the primary score for a game and a player
    /// </summary>
    public int GetPrimaryScore(Game game, GamePlayer gamePlayer)
    {
        // The primary score is the best single distance, passed through the same distance
        // formatting as the secondary score.
        return GetFormattedScore(game, GetRawPrimaryScore(game, gamePlayer));
    }

    /// <summary>
    /// Get the secondary score for a game and a player
    /// </summary>
    public int GetSecondaryScore(Game game, GamePlayer gamePlayer)
    {
        return GetFormattedScore(game, GetRawSecondaryScore(game, gamePlayer));
    }

    /// <summary>
    /// Get the raw primary score for a game and a player
    /// </summary>
    public int GetRawPrimaryScore(Game game, GamePlayer gamePlayer)
    {
        // Guards against an empty list, because Max throws on an empty sequence.
        if (!gamePlayer.ScoreItems.Any())
            return 0;

        return gamePlayer.ScoreItems.Max(x => x.Value);
    }

    /// <summary>
    /// Get the raw secondary score for a game and a player
    /// </summary>
    public int GetRawSecondaryScore(Game game, GamePlayer gamePlayer)
    {
        // An empty sum would already be 0, so this guard only mirrors the primary path.
        if (!gamePlayer.ScoreItems.Any())
            return 0;

        return gamePlayer.ScoreItems.Sum(x => x.Value);
    }

    /// <summary>
    /// Get the raw score formatted for an activity.
    /// </summary>
    /// <param name="score">The score to format</param>
    /// <returns></returns>
    public int GetFormattedScore(Game game, int? score)
    {
        // A null score gives 0 without going through the distance formatter.
        if (!score.HasValue)
            return default(int);

        return FormatDistanceHelper.FormatToDistanceInt(_measurementValueService, score.Value);
    }

    public void OnLanguageUnitChange()
    {
        // Both unit strings come from the format info of the "CarryActual" property, whether the
        // game measures carry or total.
        var valueFormat = _propertyInfoService.GetMeasurementPropertyFormatInfo("CarryActual");

        ScoreShortUnit = valueFormat.ShortUnit;

        // Japanese with yards uses the short unit for both strings. Every other combination uses
        // the verbose unit for the current UI culture.
        if (_languageService.CurrentSelectedLanguage.LanguageCode == "ja-JP" &&
            _unitSystemInfoService.CurrentDistanceUnit == DistanceUnit.Yards)
        {
            ScoreUnit = ScoreShortUnit;
        }
        else
        {
            ScoreUnit = valueFormat.VerboseUnit(2, System.Globalization.CultureInfo.CurrentUICulture);
        }
    }
}

/// <summary>
/// Shape of the score payload; JToken.FromObject turns these property names into the payload's
/// field names.
/// </summary>
public class HitItGameScoreDetails
{
    public double Distance { get; set; }
    public double BallX { get; set; }
    public double BallY { get; set; }
    public double BallZ { get; set; }
}

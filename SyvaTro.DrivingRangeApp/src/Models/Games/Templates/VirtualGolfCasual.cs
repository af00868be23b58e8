/*
 * A virtual golf casual-game template that is marked unavailable and hands actual play to the
 * virtual golf service. The constructor stores a start callback that waits one second on a
 * thread-pool task and then asks the service to start a casual game with the onboarding
 * parameters. Settings are a fixed list of three options, none adjustable by the user.
 * ResetGameSettings and OnLanguageUnitChange do nothing, and most display members keep their
 * default values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Events.Game.Activity;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.ViewModels.VirtualGolf;

namespace SyvaTro.DrivingRangeApp.Models.Games.Templates;

public class VirtualGolfCasual : IGameTemplate
{
    private readonly IVirtualGolfService _virtualGolfService;

    /// <summary>
    /// The getter returns this same instance on every read, so a caller that modifies the list
    /// changes the settings for every later reader.
    /// </summary>
    private readonly List<IGameSetting> _defaultSettings = new()
    {
        new GameDistanceOption
        {
            AdjustableByUser = false
        },
        new GameRoundNumberOption
        {
            AdjustableByUser = false
        },
        new GameShotsPerRoundOption
        {
            AdjustableByUser = false
        }
    };

    public int GameRevision => 1;

    public string GameType { get; } = ActivityTypeId.TypeIdWithRevision("urn:syvatro:vg:casual:");

    public string GameName { get; } = Strings.VirtualGolfPlayName;

    public string GameImageResourceName { get; } = "bg_bullseye_card";

    public string GameLogoResourceName { get; } = "ic_bullseye";

    public IList<LeaderboardRecordTag> Tags { get; set; } = Array.Empty<LeaderboardRecordTag>();

    public VirtualGolfCasual(IVirtualGolfService virtualGolfService)
    {
        _virtualGolfService = virtualGolfService;
        // Task.Run moves the delay and the start call off the caller's thread. The returned task
        // completes only after StartCasualGame finishes, and any exception from it surfaces
        // through that task.
        CallbackWhenStarting = parameters => Task.Run(async () =>
        {
            await Task.Delay(TimeSpan.FromSeconds(1));
            await _virtualGolfService.StartCasualGame(parameters);
        });
    }

    public Type ViewModelType { get; }

    public Func<ActivityOnboardingParameters, Task> CallbackWhenStarting { get; }

    public string GameHowToCarryIllustrationName { get; }

    public string GameHowToTotalIllustrationName { get; }

    public bool GameUsesFlagIcon { get; }

    public Func<object, string> Instructions { get; }

    public List<IGameSetting> GameSettings
    {
        get => _defaultSettings;
        // The empty setter discards assignments, so GameSettings always returns the default list.
        set { }
    }

    public List<GameRendering> GameRenderings { get; set; }

    /// <summary>
    /// False on every read, regardless of the service or settings.
    /// </summary>
    public bool Available => false;

    public bool UsesTargets { get; }

    public bool HasTargetOverview { get; }

    public bool UseBallPosition { get; }

    public bool ShowSecondaryWinner { get; }

    public string ScoreUnit { get; }

    public string ScoreShortUnit { get; }

    public string MaxScoreUnit { get; }

    public string ActivityInfoBoxPrimaryTitle { get; }

    public string ActivityInfoBoxSecondaryTitle { get; }

    public bool ActivityShowAllUserStrokes { get; }

    public List<OverlayViewType> OverlayViewTypesRemovedInActivity { get; }

    public string MaxScoreString { get => string.Empty; }

    /// <summary>
    /// Always the app-switching lobby, unlike the closest-to-pin template, which chooses its lobby
    /// by platform.
    /// </summary>
    public Type LobbyViewModelType { get => typeof(AppSwitchingVirtualGolfViewModel); }

    public void OnLanguageUnitChange()
    {
    }

    public void ResetGameSettings()
    {
    }
}

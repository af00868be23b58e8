/*
 * A virtual golf closest-to-pin template that is marked unavailable and hands play to the virtual
 * golf service. The constructor checks once whether the app runs as an Android kiosk and stores a
 * start callback that waits one second on a thread-pool task before calling StartVirtualGolf. That
 * stored kiosk flag decides the lobby view model on each read. Settings are a fixed list of three
 * options the user cannot adjust, and ResetGameSettings and OnLanguageUnitChange do nothing.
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
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.VirtualGolf;

namespace SyvaTro.DrivingRangeApp.Models.Games.Templates;

public class VirtualGolfClosestToPin : IGameTemplate
{
    private readonly bool _isAndroidKiosk;
    private readonly IVirtualGolfService _virtualGolfService;

    /// <summary>
    /// Returned as the same instance by the GameSettings getter, so any change a caller makes to it
    /// persists for later readers.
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

    public string GameType { get; } = ActivityTypeId.TypeIdWithRevision("urn:syvatro:vg:ctp:");

    public string GameName { get; } = Strings.VirtualGolfClosestToPinName;

    public string GameImageResourceName { get; } = "image_home_card_game_ctp";

    public string GameLogoResourceName { get; } = "ic_bullseye";

    public IList<LeaderboardRecordTag> Tags { get; set; } = Array.Empty<LeaderboardRecordTag>();

    public VirtualGolfClosestToPin(IVirtualGolfService virtualGolfService, IsKioskAndroidUseCase isKioskAndroidUseCase)
    {
        // The use case runs once here. If its result would change later, this template keeps
        // returning the lobby type chosen at construction.
        _isAndroidKiosk = isKioskAndroidUseCase.Run();
        _virtualGolfService = virtualGolfService;
        // The callback's task completes after the one-second delay and the StartVirtualGolf call
        // both finish, on a thread-pool thread rather than the caller's.
        CallbackWhenStarting = parameters => Task.Run(async () =>
        {
            await Task.Delay(TimeSpan.FromSeconds(1));
            await _virtualGolfService.StartVirtualGolf(parameters);
        });
    }

    /// <summary>
    /// Evaluated on every read, but only from the cached kiosk flag.
    /// </summary>
    public Type LobbyViewModelType { get => GetLobbyViewModelType(); }

    public Type ViewModelType { get; }

    public Func<ActivityOnboardingParameters, Task> CallbackWhenStarting { get; }

    public string GameHowToCarryIllustrationName { get; }

    public string GameHowToTotalIllustrationName { get; }

    public bool GameUsesFlagIcon { get; }

    public Func<object, string> Instructions { get; }

    public List<IGameSetting> GameSettings
    {
        get => _defaultSettings;
        // Assignments are ignored, so the settings stay the default list.
        set { }
    }

    public List<GameRendering> GameRenderings { get; set; }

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

    private Type GetLobbyViewModelType()
    {
        // An Android kiosk gets the app-switching lobby, and any other platform gets
        // VirtualGolfViewModel.
        return _isAndroidKiosk ? typeof(AppSwitchingVirtualGolfViewModel) : typeof(VirtualGolfViewModel);
    }

    public void OnLanguageUnitChange()
    {
    }

    public void ResetGameSettings()
    {
    }
}

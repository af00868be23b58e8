/*
 * Game template that launches virtual golf instead of a scored game. The kiosk check runs once in
 * the constructor and fixes which view model type LobbyViewModelType returns. CallbackWhenStarting
 * waits one second and then asks IVirtualGolfService to start with the onboarding parameters. The
 * three settings cannot be adjusted by the user, Available is always false, and many members keep
 * their default null or false.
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

namespace SyvaTro.DrivingRangeApp.Models.Games.Templates
{
    public class VirtualGolfPlay : IGameTemplate
    {
        private readonly bool _isAndroidKiosk;
        private readonly IVirtualGolfService _virtualGolfService;
        /// <summary>
        /// Object initializers run after each constructor, so AdjustableByUser turns false while
        /// the defaults stay selected: Carry, 3 rounds and 3 shots.
        /// </summary>
        private readonly List<IGameSetting> _defaultSettings = new List<IGameSetting>
        {
            new GameDistanceOption {AdjustableByUser = false},
            new GameRoundNumberOption {AdjustableByUser = false},
            new GameShotsPerRoundOption {AdjustableByUser = false}
        };
    
        public int GameRevision { get; } = 1;
        public string GameType { get; } = ActivityTypeId.TypeIdWithRevision("urn:syvatro:vg:play:");
        public string GameName { get; } = Strings.VirtualGolfPlayName;
        public string GameImageResourceName { get; } = "bg_bullseye_card";
        public string GameLogoResourceName { get; } = "ic_bullseye";
        /// <summary>
        /// Array.Empty gives a fixed-size array, so adding through IList throws
        /// NotSupportedException; assign a new list instead.
        /// </summary>
        public IList<LeaderboardRecordTag> Tags { get; set; } = Array.Empty<LeaderboardRecordTag>();

        public VirtualGolfPlay(IVirtualGolfService virtualGolfService, IsKioskAndroidUseCase isKioskAndroidUseCase)
        {
            _isAndroidKiosk = isKioskAndroidUseCase.Run();
            _virtualGolfService = virtualGolfService;
            
            // Task.Run unwraps the async lambda, so the returned task completes only when
            // StartVirtualGolf does and carries any exception it throws.
            CallbackWhenStarting = parameters => Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromSeconds(1));
                await _virtualGolfService.StartVirtualGolf(parameters);
            });
        }

        public List<GameRendering> GameRenderings { get; set; }
        public List<IGameSetting> GameSettings
        {
            get => _defaultSettings;
            // Assignments are ignored and the same list is always returned, so option changes made
            // through it stay on this instance, and ResetGameSettings does nothing to undo them.
            set {}
        }
        public bool Available => false;
        public bool UsesTargets { get; }
        public bool HasTargetOverview { get; }
        public Type LobbyViewModelType => GetLobbyViewModelType();
        /// <summary>
        /// This is getter-only with no initializer, like most members below, so it returns null or
        /// false.
        /// </summary>
        public Type ViewModelType { get; }
        public bool UseBallPosition { get; }
        public bool ShowSecondaryWinner { get; }
        public string ScoreUnit { get; }
        public string ScoreShortUnit { get; }
        public string MaxScoreUnit { get; }
        public Func<ActivityOnboardingParameters, Task> CallbackWhenStarting { get; }
        public string MaxScoreString { get; } = string.Empty;
        public string ActivityInfoBoxPrimaryTitle { get; }
        public string ActivityInfoBoxSecondaryTitle { get; }
        public bool ActivityShowAllUserStrokes { get; }
        public string GameHowToCarryIllustrationName { get; }
        public string GameHowToTotalIllustrationName { get; }
        public bool GameUsesFlagIcon { get; }
        public List<OverlayViewType> OverlayViewTypesRemovedInActivity { get; }
        public Func<object, string> Instructions { get; }

        private Type GetLobbyViewModelType()
        {
            if (_isAndroidKiosk)
            {
                return typeof(ViewModels.VirtualGolf.AppSwitchingVirtualGolfViewModel);
            }

            return typeof(ViewModels.VirtualGolf.VirtualGolfViewModel);
        }

        /// <summary>
        /// This does nothing, so the setting descriptions keep the text translated when this
        /// instance was built.
        /// </summary>
        public void OnLanguageUnitChange()
        {
        }

        public void ResetGameSettings()
        {
        }
    }
}

using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;

namespace SyvaTro.DrivingRangeApp.Models.Games
{
    /// <summary>
    /// One setting of a game template (distance type, rounds, shots per round) with its options.
    /// </summary>
    public interface IGameSetting
    {
        string GameSettingId { get; }
        string Title { get; }
        bool HasIcons { get; }
        bool AdjustableByUser { get; set; }
        List<GameSettingOption> Options { get; set; }
        GameSettingOption SelectedOption { get; set; }
    }
}

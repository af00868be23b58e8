/*
 * Defines the shots-per-round setting, with 3 (selected and default) and 5 as the choices. The int
 * constructor selects by equal value, so 4 leaves nothing selected.
 */
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameSettings
{
    public class GameShotsPerRoundOption : GameOptionBase
    {
        public GameShotsPerRoundOption(int selectedValue) : base(selectedValue) {}
        
        public GameShotsPerRoundOption(){}

        public override string GameSettingId => GameSettingIds.ShotsPerRoundSettingV1;
        public override string Title => Strings.GameSettingsShotNumberTitle;
        public override bool HasIcons { get; }
        /// <summary>
        /// The unboxing succeeds because both Values are int literals; a selected option is
        /// required.
        /// </summary>
        public int SelectedValue => (int) SelectedOption.Value;
        public override bool AdjustableByUser { get; set; } = true;
        public override List<GameSettingOption> Options { get; set; } =
            new List<GameSettingOption>
            {
                new GameSettingOption
                {
                    // Value and the number passed to TranslateFormat must match, because the
                    // description is built from that number at construction.
                    Value = 3,
                    Description = Strings.NumberOfShotsText.TranslateFormat(3),
                    Selected = true,
                    IsDefaultValue = true
                },
                new GameSettingOption
                {
                    Value = 5,
                    Description = Strings.NumberOfShotsText.TranslateFormat(5),
                },  
            };
    }
}

/*
 * Defines the rounds-per-game setting, which offers 1 to 10 rounds with 3 selected and marked as
 * the default. The parameterless constructor keeps 3. The int constructor selects the option whose
 * Value equals the number, and SelectedValue unboxes the current choice back to an int.
 */
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameSettings
{
    public class GameRoundNumberOption : GameOptionBase
    {
        public GameRoundNumberOption() {}
        /// <summary>
        /// A number outside 1–10, such as 11, matches no option and leaves none selected, so
        /// SelectedOption becomes null.
        /// </summary>
        public GameRoundNumberOption(int selectedValue) : base(selectedValue) {}
        public override string GameSettingId => GameSettingIds.RoundNumberSettingV1;
        public override string Title => Strings.GameSettingsRoundNumberTitle;
        /// <summary>
        /// The cast unboxes, which works because every Value below is an int literal. A Value
        /// stored as another numeric type, such as long, would throw InvalidCastException.
        /// </summary>
        public int SelectedValue => (int) SelectedOption.Value;
        /// <summary>
        /// This has no initializer, so it is always false and the setting has no icons.
        /// </summary>
        public override bool HasIcons { get; }
        public override bool AdjustableByUser { get; set; } = true;
        /// <summary>
        /// The list is built per instance, so each Description is translated when the instance is
        /// constructed and does not follow a later language change.
        /// </summary>
        public override List<GameSettingOption> Options { get; set; } =
            new List<GameSettingOption>
            {
                new GameSettingOption
                {
                    // Each Description passes the pair "roundNumber" and the same number as text
                    // to TranslateFormat. The number in Value and the number in the text must be
                    // edited together.
                    Value = 1,
                    Description = Strings.GameRoundSettingSummaryText.TranslateFormat(new[] {"roundNumber", "1"}),
                },  
                new GameSettingOption
                {
                    Value = 2,
                    Description = Strings.GameRoundSettingSummaryText.TranslateFormat(new[] {"roundNumber", "2"}),
                },  
                new GameSettingOption
                {
                    Value = 3,
                    Description = Strings.GameRoundSettingSummaryText.TranslateFormat(new[] {"roundNumber", "3"}),
                    Selected = true,
                    IsDefaultValue = true
                },
                new GameSettingOption
                {
                    Value = 4,
                    Description = Strings.GameRoundSettingSummaryText.TranslateFormat(new[] {"roundNumber", "4"}),
                },
                new GameSettingOption
                {
                    Value = 5,
                    Description = Strings.GameRoundSettingSummaryText.TranslateFormat(new[] {"roundNumber", "5"}),
                },  
                new GameSettingOption
                {
                    Value = 6,
                    Description = Strings.GameRoundSettingSummaryText.TranslateFormat(new[] {"roundNumber", "6"}),
                },  
                new GameSettingOption
                {
                    Value = 7,
                    Description = Strings.GameRoundSettingSummaryText.TranslateFormat(new[] {"roundNumber", "7"}),
                },
                new GameSettingOption
                {
                    Value = 8,
                    Description = Strings.GameRoundSettingSummaryText.TranslateFormat(new[] {"roundNumber", "8"}),
                },
                new GameSettingOption
                {
                    Value = 9,
                    Description = Strings.GameRoundSettingSummaryText.TranslateFormat(new[] {"roundNumber", "9"}),
                }, 
                new GameSettingOption
                {
                    Value = 10,
                    Description = Strings.GameRoundSettingSummaryText.TranslateFormat(new[] {"roundNumber", "10"}),
                },  
            };
    }
}

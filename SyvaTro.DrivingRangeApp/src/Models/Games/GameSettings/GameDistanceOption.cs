/*
 * Defines the distance setting, which chooses between carry and total distance. Each instance
 * builds its own two-option list, in which Carry is selected and marked as the default. The string
 * constructor then selects the option whose Value equals the given string. Setting UseTotal to
 * true replaces the list with one where Total is selected and marked as the default.
 */
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameSettings
{
    public class DistanceType
    {
        /// <summary>
        /// These strings are the option Values, so the string constructor must receive exactly one
        /// of them; the match is case-sensitive.
        /// </summary>
        public const string Carry = "Carry";
        public const string Total = "Total";
    }
    
    public class GameDistanceOption : GameOptionBase
    {
        private bool _useTotal;
        
        public GameDistanceOption(string value) : base(value) {}
        public GameDistanceOption() {}

        public override string GameSettingId => GameSettingIds.DistanceTypeV1;
        public override string Title => Strings.GameSettingsDistanceTypeTitle;
        /// <summary>
        /// SelectedOption must not be null here; "as string" yields null only when Value is not a
        /// string.
        /// </summary>
        public string SelectedValue => SelectedOption.Value as string;
        public override bool HasIcons { get; } = true;

        public bool UseTotal
        {
            get => _useTotal;
            // True discards the current list and any selection in it, so a Carry chosen earlier
            // becomes Total. False only stores the flag and keeps the list. The new options set
            // their Selected flags directly, and the base getter reads those flags, so no
            // SelectedOption assignment is needed.
            set
            {
                if (value)
                {
                    Options = new List<GameSettingOption>
                    {
                        new GameSettingOption
                        {
                            Value = DistanceType.Carry,
                            DisplayName = Strings.Carry.ToUpper(),
                            Description = Strings.CarryDescription,
                            IconRegularName = "ic_distance_setting_carry_black",
                            IconSelectedName = "ic_distance_setting_carry_white",
                        },
                        new GameSettingOption
                        {
                            Value = DistanceType.Total,
                            DisplayName = Strings.TotalText.ToUpper(),
                            Description = Strings.TotalDescription,
                            IconRegularName = "ic_distance_setting_total_black",
                            IconSelectedName = "ic_distance_setting_total_white",
                            Selected = true,
                            IsDefaultValue = true
                        },
                    };
                }

                _useTotal = value;
            }
        }

        public override bool AdjustableByUser { get; set; } = true;
        
        /// <summary>
        /// This initializer runs before the base constructor, so GameOptionBase can already search
        /// the list. Each instance owns separate option objects, so a selection in one instance
        /// never changes another.
        /// </summary>
        public override List<GameSettingOption> Options { get; set; } =
            new List<GameSettingOption>
            {
                new GameSettingOption
                {
                    Value = DistanceType.Carry,
                    DisplayName = Strings.Carry.ToUpper(),
                    Description = Strings.CarryDescription,
                    IconRegularName = "ic_distance_setting_carry_black",
                    IconSelectedName = "ic_distance_setting_carry_white",
                    Selected = true,
                    IsDefaultValue = true
                },
                new GameSettingOption
                {
                    Value = DistanceType.Total,
                    DisplayName = Strings.TotalText.ToUpper(),
                    Description = Strings.TotalDescription,
                    IconRegularName = "ic_distance_setting_total_black",
                    IconSelectedName = "ic_distance_setting_total_white",
                },
            };
    }
}

/*
 * One choice in a setting. Value is what gets matched and restored, and GameOptionBase reads
 * Selected to find the current choice. The icon names default to empty strings, not null.
 */
namespace SyvaTro.DrivingRangeApp.Models.Games.GameSettings
{
    public class GameSettingOption
    {
        public string IconRegularName { get; set; } = "";
        public string IconSelectedName { get; set; } = "";
        public object Value { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool Selected { get; set; }
        public bool IsDefaultValue { get; set; }
    }
}

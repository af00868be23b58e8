namespace SyvaTro.DrivingRangeApp.Models.Settings
{
    public partial class SettingsModels
    {
        /// <summary>
        /// A row of a settings list: header, item, toggle, selectable item or summary.
        /// </summary>
        public interface ISettingsModel
        {
        }
    }
}

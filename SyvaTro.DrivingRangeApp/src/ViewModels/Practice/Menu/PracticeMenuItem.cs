/*
 * Plain data for one practice menu entry. Title, icon and open state can change, while the menu
 * type is fixed when the item is built.
 */
using SyvaTro.DrivingRangeApp.Models.SelectableViews;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Menu
{
    public class PracticeMenuItem
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public bool IsOpen { get; set; }

        public MenuType MenuType { get; private set; }

        public PracticeMenuItem(MenuType menuType)
        {
            MenuType = menuType;
        }
    }
}

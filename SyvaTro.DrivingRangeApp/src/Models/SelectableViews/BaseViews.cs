/*
 * Describes selectable menu entries. The base class holds the associated menu, icon, title and a
 * selected flag, and the subclasses add a practice view type or a game rendering type. IsSelected
 * is a plain property that raises no change notification, so bound views are not told when it
 * changes.
 */
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;

namespace SyvaTro.DrivingRangeApp.Models.SelectableViews
{
    public class BaseViewHelper
    {
        public bool IsSelected { get; set; }

        public MenuType AssociatedViewMenu { get; }

        public string Icon { get; }

        public string Title { get; }

        public BaseViewHelper(MenuType associatedViewMenu, string icon, string title)
        {
            AssociatedViewMenu = associatedViewMenu;
            Icon = icon;
            Title = title;
        }
    }

    public class PracticeViewHelper : BaseViewHelper
    {
        public PracticeViewTypes PracticeViewType { get; private set; }

        public PracticeViewHelper(PracticeViewTypes practiveViewType, MenuType associatedViewMenu, string icon,
            string title) : base(associatedViewMenu, icon, title)
        {
            PracticeViewType = practiveViewType;
        }
    }

    public class GameView : BaseViewHelper
    {
        public GameRenderingType GameRenderingType { get; private set; }

        public GameView(GameRenderingType gameRenderingType, MenuType associatedViewMenu, string icon,
            string title) : base(associatedViewMenu, icon, title)
        {
            GameRenderingType = gameRenderingType;
        }
    }
}

/*
 * Describes one way a game can be drawn, and sorts rendering types into view families. A
 * GameRendering fixes a GameRenderingType together with its menu state, title and icon at
 * construction. The extension methods test whether a type is in the top-view set or the trajectory
 * set.
 */
using SyvaTro.DrivingRangeApp.Models.SelectableViews;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameRenderings
{
    public class EmptyClass  
    {}
    
    public class GameRendering
    {
        public GameRenderingType Type { get; private set; }
        public MenuType MenuType { get; private set; }
        public string Icon { get; private set; }
        public string Title { get; private set; }

        /// <summary>
        /// Title and icon default to empty strings rather than null, and the menu defaults to
        /// MenuType.AllClosed.
        /// </summary>
        public GameRendering(GameRenderingType type, MenuType menuType = MenuType.AllClosed, string title = "", string icon = "")
        {
            Type = type;
            MenuType = menuType;
            Title = title;
            Icon = icon;
        }
    }
    
    public static class GameRenderingTypeExtension
    {
        public static bool IsTopViewRendering(this GameRenderingType type)
        {
            // A type missing from this set may also be missing from the trajectory set, so "not
            // top view" does not imply "trajectory view".
            return type == GameRenderingType.BullsEyeTop || type == GameRenderingType.HitItTop ||
                   type == GameRenderingType.CaptureTop;
        }
        
        public static bool IsTrajectoryViewRendering(this GameRenderingType type)
        {
            return type == GameRenderingType.BullsEyeTrajectory || type == GameRenderingType.HitItTrajectory ||
                   type == GameRenderingType.CaptureTrajectory;
        }
    }
}

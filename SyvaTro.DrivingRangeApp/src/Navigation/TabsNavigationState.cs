/*
 * Holds shared tab-navigation state; at present a single championship origin flag.
 */
namespace SyvaTro.DrivingRangeApp.Navigation
{
    public class TabsNavigationState : ITabsNavigationState
    {
        public bool IsFromBullsEyeChampionship { get; set; }
    }
}

/*
 * Holds a settable flag for tab navigation marking arrival from the Bullseye championship.
 */
namespace SyvaTro.DrivingRangeApp.Navigation
{
    public interface ITabsNavigationState
    {
        bool IsFromBullsEyeChampionship { get; set; }
    }
}

/*
 * Settable data that MandatorySignInViewModel.Prepare reads; IsChampionship takes precedence over
 * IsMembership there.
 */
using SyvaTro.DrivingRangeApp.Constants;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    public class MandatorySignInViewModelParameter
    {
        public ActivityType ActivityType { get; set; } 
        public bool IsChampionship { get; set; }
        public bool IsMembership { get; set; }
    }
}

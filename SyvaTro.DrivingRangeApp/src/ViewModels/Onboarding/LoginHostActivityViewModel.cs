using MvvmCross.ViewModels;
namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    /// <summary>
    /// Host view model with no state or behaviour of its own.
    /// </summary>
    public class LoginHostActivityViewModel: MvxViewModel
    {

    }
}

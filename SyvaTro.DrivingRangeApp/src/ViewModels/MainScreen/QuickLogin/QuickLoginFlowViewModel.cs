/*
 * Empty MvvmCross view model with no state or behavior of its own.
 */
using MvvmCross.ViewModels;

#nullable enable

namespace SyvaTro.DrivingRangeApp.ViewModels.MainScreen.QuickLogin
{
    public class QuickLoginFlowViewModel : MvxViewModel
    {
    }
}

/*
 * Empty MvvmCross view model that adds no state or behavior.
 */
using MvvmCross.ViewModels;

#nullable enable

namespace SyvaTro.DrivingRangeApp.ViewModels.MainScreen
{
    public class WhatsNewFlowViewModel : MvxViewModel
    {
    }
}

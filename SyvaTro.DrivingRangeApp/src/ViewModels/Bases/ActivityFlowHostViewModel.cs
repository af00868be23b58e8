/*
 * Empty MvvmCross view model that adds no state, commands or behaviour.
 */
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public class ActivityFlowHostViewModel : MvxViewModel
    {
    }
}

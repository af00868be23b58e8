/*
 * An MvvmCross view model with no state, commands or behavior of its own.
 */
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.ViewModels.Player
{
    public class MyBagFlowViewModel : MvxViewModel
    {
        public MyBagFlowViewModel()
        {
        }
    }
}

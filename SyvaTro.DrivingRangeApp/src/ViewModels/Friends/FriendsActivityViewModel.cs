/*
 * An MvvmCross view model with no state, commands or behaviour beyond its base class.
 */
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.ViewModels.Friends
{
    public class FriendsActivityViewModel : MvxViewModel
    {
        public FriendsActivityViewModel()
        {
        }
    }
}

/*
 * Phone version of TMPresenter: the constructor makes the player profile tab the sign-in root tab,
 * and the override decides whether the current activity may be closed.
 */
using System.Collections.Generic;
using System.Reflection;
using Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Navigation;
using Android.Content;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Player;

namespace SyvaTro.DrivingRangeApp.Droid.Navigation
{
    public class PhoneTMPresenter : TMPresenter
    {

        public PhoneTMPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
            _rootSignInTab = typeof(PlayerProfileTabViewModel);
        }

        protected override bool FinishCurrentActivityIfNotAppStart()
        {
            var currentViewModelType = GetCurrentActivityViewModelType();
            // The activity is finished only when its view model type is known and is not
            // MainActivityViewModel. Returning true tells the caller an activity was closed; the
            // main screen and an unknown type stay open.
            if (currentViewModelType != default
                && typeof(MainActivityViewModel) != currentViewModelType)
            {
                CurrentActivity.Finish();
                return true;
            }
            return false;
        }
    }
}

/*
 * Supplies the phone app's start screens: each of the four overrides of the base App hooks
 * registers one view model type with RegisterAppStart, so whichever hook the base class runs
 * decides the first screen.
 */
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp
{
    public class PhoneApp : App
    {
        protected override void DoRegisterStartRoot()
        {
            RegisterAppStart<GetStartedViewModel>();
        }

        protected override void DoRegisterStartWhatsNew()
        {
            RegisterAppStart<WhatsNewViewModel>();
        }

        protected override void DoRegisterStartRootViewModel()
        {
            RegisterAppStart<RootViewModel>();
        }

        protected override void DoRegisterMainActivityViewModel()
        {
            RegisterAppStart<MainActivityViewModel>();
        }
    }
}

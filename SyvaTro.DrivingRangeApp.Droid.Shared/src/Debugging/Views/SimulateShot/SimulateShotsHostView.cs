/*
 * Full-screen dialog that hosts the simulate-shot pages. It inflates a plain layout that contains
 * the fragment container targeted by the presets and edit-preset pages. The back button does not
 * dismiss the dialog directly; it runs the view model's CloseCommand instead.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging.Views.SimulateShot
{
    [MvxDialogFragmentPresentation]
    [Register("syvatro.drivingrangeapp.droid.debugging.views.simulateshot.SimulateShotsHostView")]
    public class SimulateShotsHostView : BaseFullScreenDialogFragment<SimulateShotHostViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Uses a plain inflate rather than BindingInflate, so the host layout itself carries
            // no bindings.
            var view = inflater.Inflate(Resource.Layout.Debugging_Host, container, false);
            return view;
        }
        
        //we handle when the user taps the back button on our own
        protected override void OnDialogBackPressed(object sender, System.EventArgs e)
        {
            ViewModel.CloseCommand.Execute();
        }
    }
}

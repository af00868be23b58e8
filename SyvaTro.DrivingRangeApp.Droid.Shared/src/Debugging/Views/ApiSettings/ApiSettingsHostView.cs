/*
 * Presents a full-screen dialog fragment through MvvmCross dialog presentation, whose content is
 * the shared debugging host layout.
 */
using Android.OS;
using Android.Views;
using SyvaTro.DrivingRangeApp.Debugging.ViewModels;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging.Views.ApiSettings
{
    [MvxDialogFragmentPresentation]
    public class ApiSettingsHostView : BaseFullScreenDialogFragment<ApiSettingsHostViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
		    Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Passing false leaves attaching to the fragment framework, which adds the returned
            // view itself.
            return inflater.Inflate(Resource.Layout.Debugging_Host, container, false);
        }
    }
}

/*
 * Hosts an onboarding info screen that only inflates its layout through the binding inflater, so
 * any bindings come from the layout itself. The IntPtr constructor lets the Android runtime build
 * a managed wrapper around an existing Java fragment.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using VR = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Onboarding
{
    public class DemoInfoView : Bases.BaseActivityFlowFragment<DemoInfoViewModel>
    {
        public DemoInfoView()
        {
        }

        protected DemoInfoView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            var view = this.BindingInflate(VR.Layout.DemoInfo, container, false);

            return view;
        }
    }
}

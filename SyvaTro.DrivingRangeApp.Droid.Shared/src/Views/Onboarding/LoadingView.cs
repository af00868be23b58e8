/*
 * Shows the onboarding loading screen by inflating its layout through the binding inflater. It
 * keeps no view fields and builds no bindings in code.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using VR = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Onboarding
{
    public class LoadingView : Bases.BaseActivityFlowFragment<LoadingViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(VR.Layout.loadingview, container, false);
        }
    }
}

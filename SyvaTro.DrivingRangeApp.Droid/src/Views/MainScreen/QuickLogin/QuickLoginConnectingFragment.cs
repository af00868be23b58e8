/*
 * Shows a connecting message and a cancel label inside the quick-login flow activity's container,
 * and is added to that activity's back stack as the presentation attribute declares. The click and
 * text of the cancel label and the message text all come from QuickLoginConnectingViewModel. A
 * back-press callback is registered in OnCreate, built around OnCancel, which executes the same
 * CancelCommand the label is bound to.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using Google.Android.Material.BottomSheet;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Serilog;
using SyvaTro.AppCore;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen.QuickLogin;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.QuickLogin
{
    [MvxFragmentPresentation(
        AddToBackStack = true,
        FragmentContentId = Resource.Id.QuickLoginContainer,
        ActivityHostViewModelType = typeof(QuickLoginFlowViewModel))]
    public class QuickLoginConnectingFragment : BaseFragment<QuickLoginConnectingViewModel>
    {
        private TextView _cancelTextView;
        private TextView _connectingTextView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The fragment is passed as the lifecycle owner, which ties the callback to this
            // fragment's lifecycle rather than to the whole activity.
            RequireActivity()
                .OnBackPressedDispatcher
                .AddCallback(this, new OnBackPressedDispatcher(true, OnCancel));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate inflates through MvvmCross, so any bindings declared in the layout
            // XML attach as well as the ones set up below.
            var view = this.BindingInflate(Resource.Layout.fragment_quick_login_connecting, container, false);

            // InitializeUI has to run first, because the binding set reads the fields it fills.
            InitializeUI(view);
            InitializeBindings();

            return view;
        }

        private void InitializeUI(View view)
        {
            _cancelTextView = view.FindViewById<TextView>(Resource.Id.CancelBtn);
            _connectingTextView = view.FindViewById<TextView>(Resource.Id.ConnectingText);
        }

        private void InitializeBindings()
        {
            using (var set = CreateBindingSet())
            {
                set.Bind(_cancelTextView).For(v => v.BindClick()).To(vm => vm.CancelCommand);

                set.Bind(_cancelTextView).For(v => v.Text).To(vm => vm.CancelText);
                set.Bind(_connectingTextView).For(v => v.Text).To(vm => vm.ConnectingText);
            }
        }

        private void OnCancel()
            => ViewModel.CancelCommand.Execute();
    }
}

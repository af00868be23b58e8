/*
 * A fragment in quickLoginFragmentContainer of the activity hosting QuickLoginFlowViewModel that
 * shows a connected title, a description and a continue button, all bound to
 * QuickLoginConnectedViewModel. The continue button and the system back action both run the view
 * model's CloseCommand. OnCreateView inflates with the binding inflater, finds the three views and
 * then builds the bindings. The lookups have to come first because the bindings use those fields.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Generated;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen.QuickLogin;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.QuickLogin
{
    [MvxFragmentPresentation(FragmentContentId = Resource.Id.quickLoginFragmentContainer,
        ActivityHostViewModelType = typeof(QuickLoginFlowViewModel))]
    public class QuickLoginConnectedFragment : BaseFragment<QuickLoginConnectedViewModel>
    {
        private TextView _connectedTextView;
        private TextView _connectedDescriptionTextView;
        private Button _continueButton;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The callback is registered with this fragment as lifecycle owner. It is therefore
            // active only while the fragment is started and is removed when the fragment is
            // destroyed.
            RequireActivity().OnBackPressedDispatcher.AddCallback(this,
                new Shared.Helpers.OnBackPressedDispatcher(
                    true,
                    () => ViewModel.CloseCommand.Execute()));
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Removes views left in the container, including any still animating out, before this
            // fragment's layout is inflated.
            container.RemoveAllViews();
            container.ClearDisappearingChildren();
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            var view = this.BindingInflate(Resource.Layout.fragment_quick_login_connected, container, false);
            InitializeUI(view);
            InitializeBindings();
            return view;
        }

        private void InitializeUI(View view)
        {
            _connectedTextView = view.FindViewById<TextView>(Resource.Id.txtConnected);
            _connectedDescriptionTextView = view.FindViewById<TextView>(Resource.Id.txtConnectedDescription);
            _continueButton = view.FindViewById<Button>(Resource.Id.btnContinue);
        }

        private void InitializeBindings()
        {
            // The using declaration disposes the set when the method ends, and disposing it
            // applies the bindings, so no explicit Apply call is needed.
            using var set = this.CreateBindingSet<QuickLoginConnectedFragment, QuickLoginConnectedViewModel>();
            set.Bind(_connectedTextView).For(v => v.Text).To(vm => vm.ConnectedTitleText);
            set.Bind(_connectedDescriptionTextView).For(v => v.Text).To(vm => vm.ConnectedDescriptionText);
            set.Bind(_continueButton).For(v => v.Text).To(vm => vm.ContinueButtonText);
            // Routes button clicks to CloseCommand, the same command the back press runs.
            set.Bind(_continueButton).For(v => v.BindClick()).To(vm => vm.CloseCommand);
        }
    }
}

/*
 * Shows the onboarding start screen inside the onboarding container and connects its three buttons
 * to GetStartedViewModel. OnCreateView inflates the layout, finds the buttons and then calls
 * InitializeBinding. InitializeBinding binds each button's label to a text property and its click
 * to a command, so the buttons must be found before binding runs.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Onboarding
{
    /// <summary>
    /// Places this fragment in the fragment_container view of the screen shown for
    /// OnboardingContainerViewModel.
    /// </summary>
    [MvxFragmentPresentation(typeof(OnboardingContainerViewModel), FragmentContentId = Resource.Id.fragment_container)]
    public class GetStartedFragment : BaseFragment<GetStartedViewModel>
    {
        private Button _getStartedButton;
        private Button _signInButton;
        private Button _guestButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Passing false leaves attaching the view to the fragment manager; the container only
            // supplies layout parameters.
            var view = inflater.Inflate(Resource.Layout.fragment_get_started, container, false);

            // The lookups run only when inflation returned a view.
            view?.Let(it =>
            {
                _getStartedButton = view.FindViewById<Button>(Resource.Id.getStartedButton);
                _signInButton = view.FindViewById<Button>(Resource.Id.signInButton);
                _guestButton = view.FindViewById<Button>(Resource.Id.guestButton);
            });

            // Must follow the lookups, because each binding takes the button field's value at the
            // time it is created.
            InitializeBinding();

            return view;
        }

        private void InitializeBinding()
        {
            // Disposing the set at the end of the method applies all bindings declared below.
            using var bindingSet = this.CreateBindingSet<GetStartedFragment, GetStartedViewModel>();

            bindingSet.Bind(_getStartedButton)
                      .For(v => v.BindText())
                      .To(vm => vm.GetStartedText);

            bindingSet.Bind(_getStartedButton)
                      .For(v => v.BindClick())
                      .To(vm => vm.GetStartedCommand);

            bindingSet.Bind(_signInButton)
                      .For(v => v.BindText())
                      .To(vm => vm.SignInText);

            bindingSet.Bind(_signInButton)
                      .For(v => v.BindClick())
                      .To(vm => vm.SignInCommand);

            bindingSet.Bind(_guestButton)
                      .For(v => v.BindText())
                      .To(vm => vm.PlayAsGuestText);

            bindingSet.Bind(_guestButton)
                      .For(v => v.BindClick())
                      .To(vm => vm.PlayAsGuestCommand);
        }
    }
}

/*
 * Shows the create-profile screen: it inflates its layout, stores the back arrow, four text views
 * and two buttons, then binds their text and clicks to the view model. Binding runs after the
 * lookups because the binding set targets those stored fields. The hardware back key and the back
 * arrow both lead to the same back command. Where the fragment is placed depends on the navigation
 * request: a "fromOnboarding" presentation value puts it in the flow host activity's container,
 * otherwise it goes into the onboarding container and onto the back stack.
 */
using System.Linq.Expressions;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Onboarding
{
    public class CreateProfileFragment : BaseFragment<CreateProfileViewModel>, IMvxOverridePresentationAttribute
    {
        private ImageView _backButton;
        private TextView _titleText;
        private TextView _bagText;
        private TextView _progressText;
        private TextView _insightsText;
        private Button _createProfileButton;
        private Button _laterButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is not used; the view returned is the one inflated on the next line.
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.fragment_create_profile, container, false);

            // The lookups only run when inflation produced a view; otherwise the fields stay unset
            // and binding still runs on them.
            view?.Let(it =>
            {
                _backButton = it.FindViewById<ImageView>(Resource.Id.imgButtonBack);
                _titleText = it.FindViewById<TextView>(Resource.Id.txtCreateProfileTitle);
                _bagText = it.FindViewById<TextView>(Resource.Id.txtBagDescription);
                _progressText = it.FindViewById<TextView>(Resource.Id.txtProgressDescription);
                _insightsText = it.FindViewById<TextView>(Resource.Id.txtInsightsDescription);
                _createProfileButton = it.FindViewById<Button>(Resource.Id.btnCreateProfile);
                _laterButton = it.FindViewById<Button>(Resource.Id.btnCreateProfileLater);
            });

            InitializeBinding();

            return view;
        }

        public override bool OnBackButtonPressed()
        {
            // Runs the same command the back arrow is bound to, then returns true to report the
            // press as handled.
            ViewModel.BackButtonCommand.Execute();
            return true;
        }

        /// <summary>
        /// MvvmCross asks this method for placement on each request, so the choice can differ per
        /// navigation. Only the presence of the "fromOnboarding" key counts, not its value, and
        /// null presentation values fall to the onboarding-container branch.
        /// </summary>
        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            var presentationValues = request.PresentationValues;
            return presentationValues != null && presentationValues.ContainsKey("fromOnboarding")
                ? new MvxFragmentPresentationAttribute
                {
                    ActivityHostViewModelType = typeof(ActivityFlowHostViewModel),
                    FragmentContentId = Shared.Resource.Id.flHostViewFragmentContainer
                }
                : new MvxFragmentPresentationAttribute
                {
                    ActivityHostViewModelType = typeof(OnboardingContainerViewModel),
                    FragmentContentId = Resource.Id.flContainerFragmentContainer,
                    AddToBackStack = true
                };
        }

        private void InitializeBinding()
        {
            // Disposing the set at the end of the using block applies every binding described
            // inside it.
            using (var set = this.CreateBindingSet<CreateProfileFragment, CreateProfileViewModel>())
            {
                set.Bind(_backButton)
                    .For(v => v.BindClick())
                    .To(vm => vm.BackButtonCommand);

                set.Bind(_titleText)
                    .For(v => v.BindText())
                    .To(vm => vm.TitleText);

                set.Bind(_bagText)
                    .For(v => v.BindText())
                    .To(vm => vm.PersonalizedBagText);

                set.Bind(_progressText)
                    .For(v => v.BindText())
                    .To(vm => vm.FollowProgressText);

                set.Bind(_insightsText)
                    .For(v => v.BindText())
                    .To(vm => vm.GetInsightsText);

                // The create button gets two bindings, one for its label and one for its click.
                set.Bind(_createProfileButton)
                    .For(v => v.BindText())
                    .To(vm => vm.RegisterText);

                set.Bind(_createProfileButton)
                    .For(v => v.BindClick())
                    .To(vm => vm.CreateProfileCommand);

                set.Bind(_laterButton)
                    .For(v => v.BindText())
                    .To(vm => vm.CreateProfileLaterText);

                set.Bind(_laterButton)
                    .For(v => v.BindClick())
                    .To(vm => vm.CreateProfileLaterCommand);
            }
        }
    }
}

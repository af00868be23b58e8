/*
 * Shows a sign-in screen that the user must pass, as a fragment placed inside the flow host
 * activity's main container. OnCreateView inflates the layout, looks up each view into a field,
 * and then binds those fields to the view model. Clicks run view model commands, and texts come
 * from view model properties. The IsMembership flag switches between two layouts of the same text:
 * header plus description, or a single membership line.
 */
using System.Reactive.Disposables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Color.Platforms.Android;
using ReactiveUI;
using SyvaTro.DrivingRangeApp.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Shared.Interfaces.Platform;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Onboarding
{
    /// <summary>
    /// The fragment is placed into MainFragmentContainer of the activity whose view model is
    /// ActivityFlowHostViewModel.
    /// </summary>
    [MvxFragmentPresentation(ActivityHostViewModelType = typeof(ActivityFlowHostViewModel), FragmentContentId = Resource.Id.MainFragmentContainer)]
    public class MandatorySignInFragment : BaseFragment<MandatorySignInViewModel>
    {
        #region Elements

        private ImageView _backButton;
        private TextView _titleTextView;
        private Button _createButton;
        private Button _signInButton;
        private TextView _headerTextView;
        private TextView _descriptionTextView;
        private TextView _membershipTextView;

        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call's return value is not used; this method returns its own inflated
            // layout.
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false because the fragment host adds the returned view to the
            // container itself; true would try to add it twice.
            var view = inflater.Inflate(Resource.Layout.fragment_mandatory_signin, container, false);
            view.Let(it =>
            {
                _backButton = it.FindViewById<ImageView>(Resource.Id.back_button);
                _titleTextView = it.FindViewById<TextView>(Resource.Id.title_textview);
                _headerTextView = it.FindViewById<TextView>(Resource.Id.header_textview);
                _descriptionTextView = it.FindViewById<TextView>(Resource.Id.description_textview);
                _membershipTextView = it.FindViewById<TextView>(Resource.Id.membership_textview);
                _signInButton = it.FindViewById<Button>(Resource.Id.sign_in_button);
                _createButton = it.FindViewById<Button>(Resource.Id.create_user_button);
            });

            // Binding must follow the lookups above, because the bindings read these fields and
            // would get null views before them.
            InitializeBinding();

            return view;
        }
        
        private void InitializeBinding()
        {
            // Disposing the set at the end of the using block applies all bindings declared inside
            // it.
            using (var set = this.CreateBindingSet<MandatorySignInFragment, MandatorySignInViewModel>())
            {
                set.Bind(_backButton)
                    .For(v => v.BindClick())
                    .To(vm => vm.CloseCommand);

                set.Bind(_titleTextView)
                    .For(v => v.BindText())
                    .To(vm => vm.ViewTitle);

                set.Bind(_headerTextView)
                    .For(v => v.BindText())
                    .To(vm => vm.HeaderText);

                // The InvertBoolConverter flips the flag, so IsMembership true gives false here
                // and hides the header; the description below follows the same rule.
                set.Bind(_headerTextView)
                    .For(v => v.BindVisible())
                    .To(vm => vm.IsMembership)
                    .WithConversion<InvertBoolConverter>();

                set.Bind(_descriptionTextView)
                    .For(v => v.BindText())
                    .To(vm => vm.DescriptionText);

                set.Bind(_descriptionTextView)
                    .For(v => v.BindVisible())
                    .To(vm => vm.IsMembership)
                    .WithConversion<InvertBoolConverter>();

                // The membership line shows the same DescriptionText as the description view. Only
                // one of the two is visible for a given IsMembership value.
                set.Bind(_membershipTextView)
                    .For(v => v.BindVisible())
                    .To(vm => vm.IsMembership);

                set.Bind(_membershipTextView)
                    .For(v => v.BindText())
                    .To(vm => vm.DescriptionText);

                // Both the click command and the label come from the view model, so the button
                // needs no fixed text in the layout.
                set.Bind(_signInButton)
                    .For(v => v.BindClick())
                    .To(vm => vm.SignInCommand);

                set.Bind(_signInButton)
                    .For(v => v.BindText())
                    .To(vm => vm.SignInText);

                set.Bind(_createButton)
                    .For(v => v.BindClick())
                    .To(vm => vm.CreateProfileCommand);

                set.Bind(_createButton)
                    .For(v => v.BindText())
                    .To(vm => vm.CreateProfileText);
            }
        }
    }
}

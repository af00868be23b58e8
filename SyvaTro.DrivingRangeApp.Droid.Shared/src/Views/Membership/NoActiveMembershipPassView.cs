/*
 * Shows a screen telling the user there is no active membership pass. OnCreateView inflates the
 * layout through MvvmCross, looks up the header, body text and back button, and then binds them to
 * the view model's MainMessage, AdditionalMessage and CloseCommand.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Membership;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Membership
{
    public class NoActiveMembershipPassView : BaseActivityFlowFragment<NoActiveMembershipPassViewModel>
    {
        private BackButton _backButton;
        private TextView _header;
        private TextView _text;

        /// <summary>
        /// InitializeUi must run before InitializeBindings, because the binding set targets the
        /// fields that InitializeUi fills; in the other order the bindings would be built against
        /// null views.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.NoActiveMembershipPassView, container, false);

            InitializeUi(view);
            InitializeBindings();

            return view;
        }

        private void InitializeBindings()
        {
            // Disposing the fluent binding set at the end of the using block applies it, so no
            // explicit Apply call is needed here.
            using (var bindings = this.CreateBindingSet<NoActiveMembershipPassView, NoActiveMembershipPassViewModel>())
            {
                bindings.Bind(_header).For(v => v.BindText())
                    .To(vm => vm.MainMessage);

                bindings.Bind(_text).For(v => v.BindText())
                    .To(vm => vm.AdditionalMessage);

                // Tapping the back button runs CloseCommand on the view model.
                bindings.Bind(_backButton).For(v => v.BindClick())
                    .To(vm => vm.CloseCommand);
            }
        }

        private void InitializeUi(View view)
        {
            _header = view.FindViewById<TextView>(Resource.Id.noActiveMembershipHeader);
            _text = view.FindViewById<TextView>(Resource.Id.noActiveMembershipText);
            _backButton = view.FindViewById<BackButton>(Resource.Id.noActiveMembershipBackButton);
        }
    }
}

/*
 * Shows the bullseye championship rules as a step in an activity flow. The layout is inflated and
 * must not be null, its views are looked up, and then the title and rules text are bound to the
 * view model. The back button is bound to CloseCommand, and the continue button takes both its
 * label and its click from the view model.
 */
using Android.Widget;
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.ViewModels.Championship;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Championship
{
    public class BullseyeChampionshipRulesFragment : BaseActivityFlowFragment<BullseyeChampionshipRulesViewModel>
    {
        #region Properties

        private BackButton _backButton;
        private TextView _titleTextView;
        private TextView _rulesTextView;
        private BigButton _continueButton;

        #endregion

        #region Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.fragment_bullseye_championship_rules, container, false);

            // Failing here with a clear message avoids a later NullReferenceException in
            // InitializeUi when FindViewById is called on a null view.
            if (view == null)
                throw new System.InvalidOperationException("Inflated view is null");

            InitializeUi(view);
            // This runs after InitializeUi so the binding set receives the looked-up views rather
            // than null fields.
            InitializeBinding();
            return view;
        }

        #endregion

        #region Private methods

        private void InitializeUi(View view)
        {
            _backButton = view.FindViewById<BackButton>(Resource.Id.backButton);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.titleTextView);
            _rulesTextView = view.FindViewById<TextView>(Resource.Id.rulesTextView);
            _continueButton = view.FindViewById<BigButton>(Resource.Id.continueButton);
        }

        private void InitializeBinding()
        {
            // Disposing the set at the end of the using block applies every binding declared
            // inside it.
            using (var set = this.CreateBindingSet<BullseyeChampionshipRulesFragment, BullseyeChampionshipRulesViewModel>())
            {
                set.Bind(_backButton).For(v => v.BindClick()).To(vm => vm.CloseCommand);
                set.Bind(_titleTextView).For(v => v.BindText()).To(vm => vm.ViewTitle);

                set.Bind(_rulesTextView).For(v => v.BindText()).To(vm => vm.RulesDescriptionText);

                set.Bind(_continueButton).For(v => v.BindClick()).To(vm => vm.ContinueCommand);
                set.Bind(_continueButton).For(v => v.BindText()).To(vm => vm.ContinueButtonText);
            }
        }
        #endregion
    }
}

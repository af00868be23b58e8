/*
 * Shows an onboarding screen where the user picks one of two range types. It inflates a bound
 * layout, then InitializeUi looks up three text views, two card containers and a dismiss image.
 * InitializeBindings binds the texts and the cards' test identifiers to the view model. Taps are
 * not bound: they are wired by hand as Click handlers and removed in OnDestroyView. Each handler
 * starts one view model command and does not wait for it. InitializeUi must run before
 * InitializeBindings, because the binding set targets the fields it fills.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using VR = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using AndroidX.CardView.Widget;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Onboarding
{
    public class BayTypeSelectionView : Bases.BaseActivityFlowFragment<BayTypeSelectionViewModel>
    {

        #region Member Variables

        private TextView _bayTypeSelectionTitle;
        private TextView _bayTypeSelectionBayText;
        private TextView _bayTypeSelectionGrassText;
        /// <summary>
        /// The two cards are the tap targets. Their Click handlers are attached in InitializeUi and
        /// detached in OnDestroyView.
        /// </summary>
        private CardView _multiLevelRangeImageContainer;
        private CardView _greenGrassRangeImageContainer;
        private ImageView _bayTypeSelectionDismiss;

        #endregion
        #region Constructors

        #endregion

        #region Overrides - Fragment

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // No parent is passed here, unlike the other onboarding views, which pass container
            // with attachToRoot false.
            var view = this.BindingInflate(VR.Layout.BayTypeSelection, null);
            // This order matters: the fields must be assigned before the binding set refers to
            // them.
            this.InitializeUi(view);
            this.InitializeBindings();
            return view;
        }

        public override void OnDestroyView()
        {
            // Each removal is guarded so that OnDestroyView does not throw if InitializeUi never
            // assigned the field.
            if (_multiLevelRangeImageContainer != null)
                _multiLevelRangeImageContainer.Click -= this.MultiLevelRangeImageContainer_Click;

            if (_greenGrassRangeImageContainer != null)
                _greenGrassRangeImageContainer.Click -= this.GreenGrassRangeImageContainer_Click;

            if (_bayTypeSelectionDismiss != null)
                _bayTypeSelectionDismiss.Click -= this.BayTypeSelectionDismiss_Click;

            // Handlers are detached before the base teardown, so the old cards stop calling into
            // this fragment once its view is gone.
            base.OnDestroyView();
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<BayTypeSelectionView, BayTypeSelectionViewModel>();
            set.Bind(_bayTypeSelectionTitle).For(v => v.Text).To(vm => vm.Title);
            set.Bind(_bayTypeSelectionBayText).For(v => v.Text).To(vm => vm.BayText);
            set.Bind(_bayTypeSelectionGrassText).For(v => v.Text).To(vm => vm.GrassText);
            set.Bind(_multiLevelRangeImageContainer).For(v => v.BindTestIdentifier()).To(vm => vm.BayTestIdentifier);
            set.Bind(_greenGrassRangeImageContainer).For(v => v.BindTestIdentifier()).To(vm => vm.GrassTextIdentifier);
            set.Apply();
        }

        

        #endregion

        #region Private Methods

        private void InitializeUi(View view)
        {
            _bayTypeSelectionTitle = view.FindViewById<TextView>(Resource.Id.bayTypeSelectionTitle);
            _bayTypeSelectionBayText = view.FindViewById<TextView>(Resource.Id.bayTypeSelectionBayText);
            _bayTypeSelectionGrassText = view.FindViewById<TextView>(Resource.Id.bayTypeSelectionGrassText);
            _multiLevelRangeImageContainer = view.FindViewById<CardView>(Resource.Id.multiLevelRangeImageContainer);
            _greenGrassRangeImageContainer = view.FindViewById<CardView>(Resource.Id.greenGrassRangeImageContainer);
            _bayTypeSelectionDismiss = view.FindViewById<ImageView>(Resource.Id.bayTypeSelectionDismiss);

            // Each subscription here has a matching removal in OnDestroyView. A recreated view
            // gets fresh view objects and fresh subscriptions.
            _multiLevelRangeImageContainer.Click += this.MultiLevelRangeImageContainer_Click;
            _greenGrassRangeImageContainer.Click += this.GreenGrassRangeImageContainer_Click;
            _bayTypeSelectionDismiss.Click += this.BayTypeSelectionDismiss_Click;
        }

        private void BayTypeSelectionDismiss_Click(object sender, System.EventArgs e)
        {
            // The returned task is not awaited, so the click handler returns right away.
            ViewModel.CloseCommand.ExecuteAsync();
        }

        private void GreenGrassRangeImageContainer_Click(object sender, System.EventArgs e)
        {
            // The green grass card maps to the dynamic-range command.
            ViewModel.SelectDynamicRangeCommand.ExecuteAsync();
        }

        private void MultiLevelRangeImageContainer_Click(object sender, System.EventArgs e)
        {
            // The multi-level card maps to the fixed-range command.
            ViewModel.SelectFixedRangeCommand.ExecuteAsync();
        }
        #endregion
    }
}

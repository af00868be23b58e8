/*
 * Shows the results screen after a bullseye championship game. The layout is inflated and its
 * views are looked up, then the points, labels and button texts are bound to the view model, and
 * the buttons are bound to its replay, leaderboard and return commands. The leaderboard button is
 * optional in the layout and is only bound when it exists. The presentation override places the
 * fragment in the activity-flow host's container, without adding it to the back stack or caching
 * it.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Championship;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Championship
{
    public class BullseyeChampionshipPostGameFragment : BaseFragment<BullseyeChampionshipPostGameViewModel>, IMvxOverridePresentationAttribute
    {
        private TextView _points;
        private TextView _pointsLabel;
        private TextView _descriptionTextView;
        private BigButton _replayButton;
        private BigButton _leaderboardButton;
        private BigButton _returnButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.fragment_bullseye_championship_post_game, container, false);
            // This must run before InitializeBinding, because the binding set reads the fields it
            // fills; reversing the order would bind null views.
            InitializeUi(view);
            InitializeBinding();
            return view;
        }

        private void InitializeUi(View view)
        {
            _points = view.FindViewById<TextView>(Resource.Id.points);
            _pointsLabel = view.FindViewById<TextView>(Resource.Id.pointsLabel);
            _descriptionTextView = view.FindViewById<TextView>(Resource.Id.descriptionTextView);
            _replayButton = view.FindViewById<BigButton>(Resource.Id.replayButton);
            _leaderboardButton = view.FindViewById<BigButton>(Resource.Id.leaderboardButton);
            _returnButton = view.FindViewById<BigButton>(Resource.Id.returnButton);
        }

        private void InitializeBinding()
        {
            // Bindings queued on the set are applied when the using block disposes it.
            using (MvxFluentBindingDescriptionSet<BullseyeChampionshipPostGameFragment, BullseyeChampionshipPostGameViewModel> set = this.CreateBindingSet<BullseyeChampionshipPostGameFragment, BullseyeChampionshipPostGameViewModel>())
            {
                set.Bind(_points).For(v => v.BindText()).To(vm => vm.Points);
                set.Bind(_pointsLabel).For(v => v.BindText()).To(vm => vm.PointsLabel);
                set.Bind(_descriptionTextView).For(v => v.BindText()).To(vm => vm.DescriptionText);
                set.Bind(_replayButton).For(v => v.BindText()).To(vm => vm.ReplayButtonText);
                set.Bind(_replayButton).For(v => v.BindClick()).To(vm => vm.ReplayCommand);
                set.Bind(_returnButton).For(v => v.BindText()).To(vm => vm.ReturnButtonText);
                set.Bind(_returnButton).For(v => v.BindClick()).To(vm => vm.ReturnCommand);

                // FindViewById returns null when the inflated layout has no view with this id, so
                // the leaderboard bindings are added only for layouts that include the button.
                if (_leaderboardButton != null)
                {
                    set.Bind(_leaderboardButton).For(v => v.BindText()).To(vm => vm.LeaderboardButtonText);
                    set.Bind(_leaderboardButton).For(v => v.BindClick()).To(vm => vm.GoToLeaderboardCommand);
                }
            }
        }

        /// <summary>
        /// MvvmCross uses this attribute in place of any declared one. With AddToBackStack false,
        /// popping the back stack never returns to this results screen, and with caching off a new
        /// fragment is created each time.
        /// </summary>
        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            var attribute = new MvxFragmentPresentationAttribute();
            attribute.AddToBackStack = false;
            attribute.IsCacheableFragment = false;
            attribute.ActivityHostViewModelType = typeof(ActivityFlowHostViewModel);
            attribute.FragmentContentId = Resource.Id.flHostViewFragmentContainer;
            return attribute;
        }
    }
}

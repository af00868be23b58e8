/*
 * Shows a game's results as a dialog with tabs. The view inflates a title bar and a paging
 * container, turns off swiping on the pager, sets the title text, font and colour, and wires the
 * back button. On the first resume it runs the view model's ShowChildViewModelsCommand to present
 * the child tabs, such as the leaderboard fragment, into that pager. The hasShown flag stops the
 * command from running again on later resumes. OnDestroyView removes the back click handler.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.SupportViews;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    [MvxDialogFragmentPresentation]
    [Android.Runtime.Register("syvatro.drivingrangeapp.droid.views.activity.ActivityGameResultView")]
    public class ActivityGameResultView : BaseTabDialogFragment<ActivityGameResultViewModel>
    {
        /// <summary>
        /// Set after the first run of the child command and never reset, so later resumes of the
        /// same fragment instance do not present the tabs again.
        /// </summary>
        private bool hasShown = false;

        private ExtendedViewPager _viewPager;
        private TextView _tabTitle;
        private ImageView _ivBack;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.ActivityGameResultView, container, false);
            InitializeUI(view);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            if (hasShown)
            {
                return;
            }

            // GetAwaiter().GetResult() blocks the UI thread until the command finishes, so
            // hasShown is only set after the children have been requested.
            ViewModel.ShowChildViewModelsCommand.ExecuteAsync().GetAwaiter().GetResult();
            hasShown = true;
        }

        public override void OnDestroyView()
        {
            if (_ivBack != null)
            {
                // The handler is detached before the base tears the view down, so the old back
                // button no longer calls into this fragment.
                _ivBack.Click -= OnDialogBackPressed;
            }
            base.OnDestroyView();
        }

        private void InitializeUI(View view)
        {
            var typeface = TypefaceHelper.TitleFont(Activity.Assets);

            _viewPager = view.FindViewById<ExtendedViewPager>(Resource.Id.evpGameResult);
            // Swiping is switched off on the pager; the pager id matches the ViewPagerResourceId
            // used by the child tab fragments.
            _viewPager.SwipeEnabled = false;

            _tabTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
            _tabTitle.Text = ViewModel.ViewTitle;
            _tabTitle.SetTestIdentifier("ActivityGameResult_GameResult_TitleID");
            _tabTitle.Typeface = typeface;
            // Also sets a test identifier on the title for automated UI tests.
            _tabTitle.SetTextColor(Colors.TabHeaderTitleTextColor.ToAndroidColor());

            _ivBack = view.FindViewById<ImageView>(Resource.Id.ivBack);
            _ivBack.Click += OnDialogBackPressed;
        }
    }
}

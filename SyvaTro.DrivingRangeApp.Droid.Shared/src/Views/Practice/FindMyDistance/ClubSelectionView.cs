/*
 * Custom Android layout that holds the club selection screen: a title, a subtitle, a club grid, a
 * done button and header icons. SetupView must be called once the view is inflated. It installs
 * the grid adapter and layout manager, then shows, hides and pads the parts for Practice, Bag or
 * EditBag. At runtime the hosting screen calls UpdateUi for titles and UpdateButton for the done
 * button. UpdateButton also sets the blocking flag that DispatchTouchEvent reads, so the whole
 * view ignores touches while a done action is processing or finished. The flag is cleared whenever
 * the view is attached to a window.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Models.Measurement;
using SyvaTro.DrivingRangeApp.Resources.Languages.FindMyDistance;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance
{
    /// <summary>
    /// Register gives the Java class name by which layout XML can reference this view.
    /// </summary>
    [global::Android.Runtime.Register("dk.syvatro.range.ClubSelectionView")]
    public sealed class ClubSelectionView : FrameLayout
    {
        private bool _isBlocked;
        private ImageView _bagIcon;

        public ClubSelectionView(Context context, global::Android.Util.IAttributeSet attributeSet) : base(context, attributeSet)
        {
            // The layout is inflated against this view for its layout parameters but not attached,
            // and AddView then adds it as the single child.
            var view = LayoutInflater.From(context)?.Inflate(Resource.Layout.ClubSelectionView, this, attachToRoot: false);

            InitliazeUI(view);

            AddView(view);
        }

        protected override void OnAttachedToWindow()
        {
            // Attaching resets the block, so a view reused after a completed action accepts
            // touches again.
            _isBlocked = false;
            AdjustTitleTextSize();
            base.OnAttachedToWindow();
        }

        public void UpdateButton(ClubSelectionState.ButtonState clubSelectionButton)
        {
            BtnDone.Text = clubSelectionButton.Text;
            BtnDone.Enable(clubSelectionButton.IsEnabled);

            // IsProcessing is three-state: null means idle and touchable, false means completed
            // and blocked, and true means in progress and blocked.
            if (clubSelectionButton.IsProcessing == null)
            {
                BtnDone.ProcessStatus = ProcessingStatus.NotInProcessing;
                _isBlocked = false;
            }
            else if (clubSelectionButton.IsProcessing == false)
            {
                BtnDone.ProcessStatus = ProcessingStatus.CompletedSuccessfully;
                _isBlocked = true;
            }
            else
            {
                BtnDone.ProcessStatus = ProcessingStatus.InProcessing;
                _isBlocked = true;
            }
        }

        public void UpdateUi(ClubSelectionState clubSelectionTitles)
        {
            TvClubSelectionTitle.Text = clubSelectionTitles.Title;
            TvClubSelectionSubTitle.Text = clubSelectionTitles.SubTitle;
        }

        private void AdjustTitleTextSize()
        {
            var windowManager = Context?.GetSystemService("window").JavaCast<IWindowManager>();
            if (windowManager == null)
            {
                return;
            }

            var displayMetrics = new DisplayMetrics();
            windowManager.DefaultDisplay.GetMetrics(displayMetrics);

            // The title is fitted to 65% of the screen width. On a 1080 px wide display that is
            // (int)(1080 * 0.65) = 702 px, with the FindMyDistanceTitleSize dimension also passed
            // to AdjustTextSize.
            var potentialTextWidth = (int)(displayMetrics.WidthPixels * 0.65f);
            TvClubSelectionTitle.AdjustTextSize(potentialTextWidth, 0, (int)Resources.GetDimension(Resource.Dimension.FindMyDistanceTitleSize));
        }

        public void SetupView(IMvxBindingContext bindingContext, ClubSelectionType clubSelectionType)
        {
            // The adapter is installed first because the per-type setup below only adjusts views
            // and padding around the list.
            SetupClubSelectionListAdapter(bindingContext, clubSelectionType);

            // There is no default case, so an unlisted type keeps the adapter but skips all
            // visibility and padding changes.
            switch (clubSelectionType)
            {
                case ClubSelectionType.Practice:
                    SetupPracticeMenu();
                    break;
                case ClubSelectionType.Bag:
                    SetupSelectBagView();
                    break;
                case ClubSelectionType.EditBag:
                    SetupEditBagView();
                    break;
            }
        }

        private void SetupClubSelectionListAdapter(IMvxBindingContext bindingContext, ClubSelectionType clubSelectionType)
        {
            var adapter = new ClubSelectionListAdapter((IMvxAndroidBindingContext)bindingContext, clubSelectionType);
            ClubSelectionListView.Adapter = adapter;

            var isTablet = Resources.GetBoolean(Resource.Boolean.isTablet);
            // Tablets lay clubs out in 4 columns and phones in 2. This count must match the header
            // span returned by ClubBagSpanSizeLookup.
            var spanCount = isTablet ? 4 : 2;
            var layoutManager = new GridLayoutManager(Context, spanCount) { };

            // The lookup reads items from this adapter to decide which rows are full-width
            // headers.
            layoutManager.SetSpanSizeLookup(new ClubBagSpanSizeLookup(adapter, isTablet));

            ClubSelectionListView.SetLayoutManager(layoutManager);
        }

        private void AdjustClubSelectionListPaddings(ClubSelectionType clubSelectionType)
        {
            var sidePadding = (int)Resources.GetDimension(Resource.Dimension.ClubSelectionListSidePadding);
            // Side padding is the same for all types and top padding is always 0. Bottom padding
            // depends on the type and stays 0 for any unlisted type.
            var bottomPadding = 0;
            switch (clubSelectionType)
            {
                case ClubSelectionType.Practice:
                    bottomPadding = (int)Resources.GetDimension(Resource.Dimension.ClubSelectionListBottomPadding);
                    break;
                case ClubSelectionType.Bag:
                case ClubSelectionType.EditBag:
                    bottomPadding = (int)Resources.GetDimension(Resource.Dimension.ClubSelectionBagListBottomPadding);
                    break;
            }

            ClubSelectionListView.SetPadding(sidePadding, 0, sidePadding, bottomPadding);
        }

        /// <summary>
        /// Returning true while blocked consumes every touch here, so no child (the grid, the
        /// button or the icons) receives it.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e) => _isBlocked || base.DispatchTouchEvent(e);

        public MvxRecyclerView ClubSelectionListView { get; set; }
        public TextView TvClubSelectionTitle { get; set; }
        public TextView TvClubSelectionSubTitle { get; set; }
        public TextView NumberOfClubs { get; private set; }
        public BigButton BtnDone { get; set; }
        public ImageView IvClose { get; set; }
        public ImageView SettingsDistanceType { get; set; }

        private void InitliazeUI(View view)
        {
            ClubSelectionListView = view.FindViewById<MvxRecyclerView>(Resource.Id.clubSelection_listView);
            ClubSelectionListView.SetTestIdentifier("ClubSelectionList");

            TvClubSelectionTitle = view.FindViewById<TextView>(Resource.Id.tvClubSelectionTitle);
            TvClubSelectionSubTitle = view.FindViewById<TextView>(Resource.Id.tvClubSelectionSubtitle);

            BtnDone = view.FindViewById<BigButton>(Resource.Id.btnDone);
            BtnDone.SetTestIdentifier("ClubSelectionContinueButton");

            IvClose = view.FindViewById<ImageView>(Resource.Id.ivClose);
            SettingsDistanceType = view.FindViewById<ImageView>(Resource.Id.settingsDistanceType);
            NumberOfClubs = view.FindViewById<TextView>(Resource.Id.numberOfClubs);

            _bagIcon = view.FindViewById<ImageView>(Resource.Id.bagIcon);
        }

        private void SetupPracticeMenu()
        {
            // Practice mode has no subtitle or done button. Selections there are shown only
            // through the cell colours.
            TvClubSelectionSubTitle.Visibility = ViewStates.Gone;
            BtnDone.Visibility = ViewStates.Gone;
            IvClose.SetImageResource(Resource.Drawable.ic_menu_close);

            AdjustClubSelectionListPaddings(ClubSelectionType.Practice);
        }

        private void SetupSelectBagView()
        {
            TvClubSelectionSubTitle.Visibility = ViewStates.Gone;
            // Bag mode lets the done button show its processing spinner and shows the settings
            // icon that the hosting screen wires to a distance-type command.
            BtnDone.CanShowProcessSpinner = true;
            IvClose.SetImageResource(Resource.Drawable.ic_menu_back);
            SettingsDistanceType.Visibility = ViewStates.Visible;
            SettingsDistanceType.SetImageResource(Resource.Drawable.ic_menu_settings);

            AdjustClubSelectionListPaddings(ClubSelectionType.Bag);
        }

        private void SetupEditBagView()
        {
            TvClubSelectionSubTitle.Visibility = ViewStates.Visible;
            NumberOfClubs.Visibility = ViewStates.Visible;
            _bagIcon.Visibility = ViewStates.Visible;
            _bagIcon.Background = new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent);

            BtnDone.CanShowProcessSpinner = true;
            // The club count badge is clipped to a circle by its outline provider.
            NumberOfClubs.OutlineProvider = new CircleOutlineProvider();
            NumberOfClubs.ClipToOutline = true;

            _bagIcon.SetImageResource(Resource.Drawable.ic_mybag);
            IvClose.SetImageResource(Resource.Drawable.ic_menu_back);

            AdjustClubSelectionListPaddings(ClubSelectionType.EditBag);
        }

        public enum ClubSelectionType
        {
            Practice,
            Bag,
            EditBag
        }

        public class ClubBagSpanSizeLookup : GridLayoutManager.SpanSizeLookup
        {
            [global::System.WeakAttribute]
            readonly IMvxRecyclerAdapter _adapter;
            readonly bool _isTablet;

            public ClubBagSpanSizeLookup(IMvxRecyclerAdapter adapter, bool isTablet)
            {
                _adapter = adapter;
                _isTablet = isTablet;
            }

            /// <summary>
            /// In a phone grid of 2 columns, a header item returns 2 and takes a whole row, while
            /// each club returns 1, so two clubs share a row.
            /// </summary>
            public override int GetSpanSize(int position)
            {
                if (!(_adapter.GetItem(position) is BagClubModel item))
                {
                    // A position whose item is not a BagClubModel returns -1.
                    return -1;
                }

                if (item.IsHeaderItem)
                {
                    return _isTablet ? 4 : 2;
                }

                return 1;
            }
        }
    }
}

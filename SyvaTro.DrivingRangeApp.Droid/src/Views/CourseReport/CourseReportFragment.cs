/*
 * Shows a course report screen with a rendered hole view above a bottom sheet. The sheet holds a
 * horizontal scorecard grid, with a players column on one side and a totals column on the other.
 * OnCreateView inflates the layout and builds the three recycler views from the view model. It
 * then binds the course and hole texts, the back and arrow commands, and the selected hole index.
 * Each hole takes one grid column of _numberOfColumns cells, and a change of selected hole
 * smooth-scrolls the grid to that column. The first usable layout pass sets the sheet's peek
 * height, and the view model can force a scorecard refresh through an interaction.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomSheet;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Platforms.Android.SkiaRenderViews;
using SyvaTro.AppCore.UiHelpers.OutlineProviders;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport;

namespace SyvaTro.DrivingRangeApp.Droid.Views.CourseReport
{
    [MvxFragmentPresentation(
        ActivityHostViewModelType = typeof(ViewModels.MainScreen.WhatsNewFlowViewModel),
        FragmentContentId = Resource.Id.whatsNewFlowFragmentContainer,
        AddToBackStack = true)]
    public class CourseReportFragment : BaseFragment<CourseReportViewModel>, ViewTreeObserver.IOnGlobalLayoutListener, View.IOnClickListener
    {
        private CourseReportHoleInfoView _courseHoleInfoView;
        private ConstraintLayout _bottomSheet;
        private RecyclerView _scoreCardRecyclerView;
        private MvxRecyclerView _playersColumnRecyclerView;
        private MvxRecyclerView _totalColumnRecyclerView;
        private QuavitoSkiaRenderView _skiaRenderView;
        private Android.Widget.ImageView _leftArrow;
        private Android.Widget.ImageView _rightArrow;
        private GridLayoutManager _scoreCardLayoutManager;
        private BottomSheetBehavior _bottomSheetBehavior;
        private PlayersColumnAdapter _playerColumnAdapter;
        private ScoreCardAdapter _scoreCardAdapter;
        private TotalColumnAdapter _totalColumnAdapter;
        private ScoreCardItemDecoration _itemDecoration;
        private Android.Widget.ImageView _backButton;
        private View _handle;
        private View _handleArea;
        private int _numberOfColumns;
        private int _layoutManagerPosition;

        private IMvxInteraction _notifyAdapterInteraction;
        /// <summary>
        /// Bound to the view model's interaction; each request redraws the whole scorecard through
        /// OnNotifyAdapterRequested.
        /// </summary>
        public IMvxInteraction NotifyAdapterInteraction
        {
            get => _notifyAdapterInteraction;
            set
            {
                // The handler is detached from the previous interaction before replacing it, so a
                // rebinding never leaves two subscriptions that would refresh the scorecard twice
                // per request; assigning null only detaches.
                if (_notifyAdapterInteraction != null)
                {
                    _notifyAdapterInteraction.Requested -= OnNotifyAdapterRequested;
                }

                _notifyAdapterInteraction = value;

                if (_notifyAdapterInteraction == null)
                {
                    return;
                }

                _notifyAdapterInteraction.Requested += OnNotifyAdapterRequested;
            }
        }

        /// <summary>
        /// Bound to SelectedHoleIndex, so each hole change in the view model scrolls the scorecard
        /// grid; it relies on _scoreCardLayoutManager, which must exist before bindings are
        /// applied.
        /// </summary>
        public int LayoutManagerPosition
        {
            get => _layoutManagerPosition;
            set
            {
                // Setting the same hole again starts no scroll; since the field starts at 0, an
                // initial value of 0 causes no scroll either.
                if (_layoutManagerPosition == value)
                {
                    return;
                }

                // The scroll target overshoots by one column toward the direction of travel so the
                // selected hole lands fully in view rather than at the edge; e.g. moving from hole
                // 2 to 5 targets column 6. Moving backwards targets the column before, except when
                // moving to index 0, where value is used directly so the target never goes below
                // zero.
                var smoothScrollToPosition = _layoutManagerPosition < value ? value + 1 :
                                             value == 0 ? value :
                                                          value - 1;

                _layoutManagerPosition = value;

                // The hole column is turned into the adapter index of its first cell, because the
                // grid lays out _numberOfColumns items per column; e.g. with 4 cells per column,
                // column 6 becomes item 24.
                var smoothScroller = new SmoothScroller(Context)
                {
                    TargetPosition = smoothScrollToPosition * _numberOfColumns
                };
                _scoreCardLayoutManager.StartSmoothScroll(smoothScroller);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_course_report, container, false);

            if (view == null)
            {
                throw new System.InvalidOperationException("View is null, cannot show course report");
            }

            // This must be computed before any recycler view is built, because the grid span
            // count, the tap-to-hole mapping and the scroll targets all use it; e.g. 3 player
            // entries give 4 cells per hole column. Values is asserted non-null here.
            _numberOfColumns = ViewModel.PlayersColumnViewModel.Values!.Count + 1;

            // Order matters: InitializeUi fills the fields the Init methods read, and the bindings
            // come last because they target the adapters and the layout manager created just
            // before. If a column's recycler view is missing, its adapter stays null.
            InitializeUi(view);
            InitPlayersColumnRecyclerView(_playersColumnRecyclerView);
            InitScoreCardRecyclerView(_scoreCardRecyclerView);
            InitTotalColumnRecyclerView(_totalColumnRecyclerView);
            InitializeBindings();

            return view;
        }

        /// <summary>
        /// Clears the click listeners set in SetupDrawer so the handle views stop pointing at this
        /// fragment once it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _handle?.SetOnClickListener(null);
                _handleArea?.SetOnClickListener(null);
            }

            base.Dispose(disposing);
        }

        private void InitializeUi(View view)
        {
            _backButton = view.FindViewById<ImageView>(Resource.Id.backButton);
            _courseHoleInfoView = view.FindViewById<CourseReportHoleInfoView>(Resource.Id.courseHoleInfoView);
            _playersColumnRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.playersColumnRecyclerView);
            _totalColumnRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.totalColumnRecyclerView);
            _skiaRenderView = view.FindViewById<QuavitoSkiaRenderView>(Resource.Id.skiaRenderView);
            _scoreCardRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.scoreCardRecyclerView);
            _leftArrow = view.FindViewById<ImageView>(Resource.Id.leftArrow);
            _rightArrow = view.FindViewById<ImageView>(Resource.Id.rightArrow);
            // One decoration instance is shared by the scorecard grid and the players column so
            // both draw the same stroke around their cells.
            _itemDecoration = new ScoreCardItemDecoration(ContextCompat.GetDrawable(Context, Resource.Drawable.gray_stroke_background));
            _bottomSheet = view.FindViewById<ConstraintLayout>(Resource.Id.bottomSheet);
            _handle = _bottomSheet?.FindViewById(Resource.Id.handle);
            _handleArea = _bottomSheet?.FindViewById(Resource.Id.handleArea);
            // BottomSheetBehavior.From needs the sheet view to carry a bottom sheet behavior in
            // its layout parameters, so the layout must declare one.
            _bottomSheetBehavior = BottomSheetBehavior.From(_bottomSheet);

            SetupDrawer();
        }

        /// <summary>
        /// Clips the handle to a circle and rounds the sheet's top corners; both the handle and its
        /// wider area route taps to OnClick, which toggles the sheet.
        /// </summary>
        private void SetupDrawer()
        {
            _handle?.AddOutlineProvider(new CircleOutlineProvider());
            _bottomSheet?.AddOutlineProvider(new RoundedTopCornersOutlineProvider(cornerRadius: 8));

            _handle?.SetOnClickListener(this);
            _handleArea?.SetOnClickListener(this);
        }

        private void InitScoreCardRecyclerView(RecyclerView scoreCardRecyclerView)
        {
            // Every cell gets a fixed size of 44 by 56 dp, converted to pixels; with horizontal
            // orientation the span count sets how many cells stack in each column.
            _scoreCardLayoutManager = new ScorecardGridLayoutManager(Context,
                                                                     _numberOfColumns,
                                                                     (int)Conversions.DpToPx(44, Context),
                                                                     (int)Conversions.DpToPx(56, Context));

            // A tapped cell is mapped to its hole and passed to ChangeHoleCommand; the view
            // model's new SelectedHoleIndex then comes back through the LayoutManagerPosition
            // binding and scrolls the grid.
            _scoreCardAdapter = new ScoreCardAdapter(ViewModel.ScoreCardViewModel.CombinedList,
            (indexInAdapter) => {
                ViewModel.ChangeHoleCommand.Execute(AdapterIndexToHoleIndex(indexInAdapter));
            })
            {
                // Stable ids are set while the adapter is constructed, before it is attached to
                // the recycler view.
                HasStableIds = true
            };

            scoreCardRecyclerView?.Let(recyclerView =>
            {
                recyclerView.SetLayoutManager(_scoreCardLayoutManager);
                recyclerView.HasFixedSize = true;
                recyclerView.SetItemAnimator(new DefaultItemAnimator());
                recyclerView.AddItemDecoration(_itemDecoration);
                recyclerView.SetAdapter(_scoreCardAdapter);
                // Listens for layout so OnGlobalLayout can measure the first cells once they
                // exist; that method removes this listener itself.
                recyclerView.ViewTreeObserver?.AddOnGlobalLayoutListener(this);
            });
        }

        /// <summary>
        /// Integer division groups each hole's cells: with 4 cells per column, items 8 to 11 all
        /// map to hole 2.
        /// </summary>
        private int AdapterIndexToHoleIndex(int indexInAdapter)
        {
            return indexInAdapter / _numberOfColumns;
        }

        /// <summary>
        /// Vertical list of player rows fed through the fragment's binding context; it shares the
        /// scorecard's decoration so its rows line up visually with the grid.
        /// </summary>
        private void InitPlayersColumnRecyclerView(MvxRecyclerView playersColumnRecyclerView)
        {
            if (playersColumnRecyclerView == null)
            {
                return;
            }

            var layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            _playerColumnAdapter = new PlayersColumnAdapter((IMvxAndroidBindingContext)BindingContext);
            playersColumnRecyclerView.SetLayoutManager(layoutManager);
            playersColumnRecyclerView.HasFixedSize = true;
            playersColumnRecyclerView.SetItemAnimator(new DefaultItemAnimator());
            playersColumnRecyclerView.AddItemDecoration(_itemDecoration);
            playersColumnRecyclerView.Adapter = _playerColumnAdapter;
        }

        /// <summary>
        /// Same setup as the players column but without the cell decoration.
        /// </summary>
        private void InitTotalColumnRecyclerView(MvxRecyclerView totalColumnRecyclerView)
        {
            if (totalColumnRecyclerView == null)
            {
                return;
            }

            var layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            _totalColumnAdapter = new TotalColumnAdapter((IMvxAndroidBindingContext)BindingContext);
            totalColumnRecyclerView.SetLayoutManager(layoutManager);
            totalColumnRecyclerView.HasFixedSize = true;
            totalColumnRecyclerView.SetItemAnimator(new DefaultItemAnimator());
            totalColumnRecyclerView.Adapter = _totalColumnAdapter;
        }

        private void InitializeBindings()
        {
            using (var set = this.CreateBindingSet<CourseReportFragment, CourseReportViewModel>())
            {
                // Goes through the NotifyAdapterInteraction setter, which subscribes this fragment
                // to refresh requests.
                set.Bind(this)
                    .For(v => v.NotifyAdapterInteraction)
                    .To(vm => vm.NotifyAdapterInteraction);

                set.Bind(_backButton)
                    .For(v => v.BindClick())
                    .To(vm => vm.CloseCommand);

                set.Bind(_courseHoleInfoView)
                    .For(v => v.CourseName)
                    .To(vm => vm.CourseName);

                set.Bind(_courseHoleInfoView)
                    .For(v => v.CourseInfo)
                    .To(vm => vm.CourseInfoText);

                set.Bind(_courseHoleInfoView)
                    .For(v => v.HoleInfo)
                    .To(vm => vm.HoleNumberText);

                set.Bind(_courseHoleInfoView)
                    .For(v => v.HoleDistanceInfo)
                    .To(vm => vm.HoleDistanceText);

                set.Bind(_skiaRenderView)
                    .For(v => v.DataContext)
                    .To(vm => vm.RenderViewModel);

                set.Bind(_leftArrow)
                    .For(v => v.BindClick())
                    .To(vm => vm.ShowPreviousHoleCommand);

                set.Bind(_rightArrow)
                    .For(v => v.BindClick())
                    .To(vm => vm.ShowNextHoleCommand);

                // A target-less Bind binds the fragment itself, so SelectedHoleIndex drives the
                // scrolling setter above.
                set.Bind()
                    .For(v => v.LayoutManagerPosition)
                    .To(vm => vm.SelectedHoleIndex);

                set.Bind(_playerColumnAdapter)
                    .For(v => v.PlayersColumnViewModel)
                    .To(vm => vm.PlayersColumnViewModel);

                set.Bind(_totalColumnAdapter)
                    .For(v => v.TotalScoreColumnViewModel)
                    .To(vm => vm.TotalScoreColumnViewModel);
            }
        }

        /// <summary>
        /// Runs on every layout pass until the first two scorecard cells and the handle area exist;
        /// until then it returns early and keeps listening. The peek height shows the handle plus
        /// two rows of cells. For example, cells of 150 px each and a 60 px handle area give a peek
        /// of 360 px and a render view bottom margin of 300 px.
        /// </summary>
        public void OnGlobalLayout()
        {
            var firstHolder = _scoreCardRecyclerView.FindViewHolderForAdapterPosition(0);
            var secondHolder = _scoreCardRecyclerView.FindViewHolderForAdapterPosition(1);

            if (firstHolder?.ItemView == null || secondHolder?.ItemView == null || _handleArea == null || _skiaRenderView == null)
            {
                return;
            }

            var peekHeight = firstHolder.ItemView.Height + secondHolder.ItemView.Height + _handleArea.Height;
            if (_skiaRenderView.LayoutParameters is ConstraintLayout.LayoutParams layoutParams)
            {
                layoutParams.BottomMargin = peekHeight - _handleArea.Height;
                // The modified parameters are assigned back so the view picks up the new margin on
                // its next layout.
                _skiaRenderView.LayoutParameters = layoutParams;
            }
            _bottomSheetBehavior?.SetPeekHeight(peekHeight, animate: true);

            // Removed after the first successful measurement so later layout passes don't reset
            // the peek height or margin.
            _scoreCardRecyclerView.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
        }

        /// <summary>
        /// An expanded sheet collapses; any other state, such as collapsed, dragging or settling,
        /// expands.
        /// </summary>
        public void OnClick(View v)
        {
            _bottomSheetBehavior?.Let(behavior =>
            {
                behavior.State = behavior.State == BottomSheetBehavior.StateExpanded ? BottomSheetBehavior.StateCollapsed : BottomSheetBehavior.StateExpanded;
            });
        }

        /// <summary>
        /// Only the scorecard grid is redrawn; the players and totals columns are not refreshed
        /// here.
        /// </summary>
        private void OnNotifyAdapterRequested(object sender, System.EventArgs e)
        {
            _scoreCardAdapter?.NotifyDataSetChanged();
        }

        /// <summary>
        /// Forces every grid cell to the same fixed width and height. All three layout-parameter
        /// factories return the default size, so sizes from item XML or from passed parameters are
        /// ignored.
        /// </summary>
        private class ScorecardGridLayoutManager : GridLayoutManager
        {
            private readonly int _cellWidth;
            private readonly int _cellHeight;

            public ScorecardGridLayoutManager(Context context, int numberOfColumns, int cellWidth, int cellHeight) : base(context, numberOfColumns, GridLayoutManager.Horizontal, false)
            {
                _cellWidth = cellWidth;
                _cellHeight = cellHeight;
            }

            public override RecyclerView.LayoutParams GenerateDefaultLayoutParams()
            {
                return new LayoutParams(_cellWidth, _cellHeight);
            }

            public override RecyclerView.LayoutParams GenerateLayoutParams(Context c, IAttributeSet attrs)
            {
                return GenerateDefaultLayoutParams();
            }

            public override RecyclerView.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams lp)
            {
                return GenerateDefaultLayoutParams();
            }
        }
    }
}

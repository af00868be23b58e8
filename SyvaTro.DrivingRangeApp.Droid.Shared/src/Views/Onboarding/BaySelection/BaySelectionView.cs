/*
 * Shows a two-column grid of bays from the view model and lets the user filter it through a text
 * field hidden behind a cover view. Tapping the cover hides it and, after a delay, focuses the
 * field and shows the keyboard. Each text change is passed to UpdateSearchCommand. Losing focus or
 * tapping the root view brings the cover back. The close icon and the back button both run
 * CancelCommand. Handlers attached in InitializeUi are detached in ReleaseUI when the view is
 * destroyed.
 */
using System.Threading.Tasks;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using global::Android.App;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Onboarding.BaySelection
{
    public class BaySelectionView : BaseActivityFlowFragment<BaySelectionViewModel>
    {
        /// <summary>
        /// Span count for the grid layout manager; with 5 bays the grid fills three rows, the last
        /// holding one item.
        /// </summary>
        private const int NumberOfColumns = 2;
        /// <summary>
        /// Milliseconds that EnableSearchFilter waits before requesting focus and the keyboard.
        /// </summary>
        private const int ShowKeyboardDelay = 500;

        /// <summary>
        /// Root view, kept so its Click handler can be detached in ReleaseUI.
        /// </summary>
        private View _view;

        private MvxRecyclerView _baySelectionListView;
        private ImageView _ivCloseBaySelection;
        private TextView _tvBaySelectionTitle;
        private EditText _etBayFilter;

        private LinearLayout _llBayFilterCover;

        /// <summary>
        /// InitializeUi must run before InitializeBindings, because the binding set targets the
        /// fields InitializeUi fills; binding before that would bind null views.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.BaySelectionView, container, false);
            InitializeUi(view);
            InitializeBindings();
            return view;
        }

        /// <summary>
        /// Returning true reports the press as handled here, so the view model's CancelCommand
        /// decides what happens.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            ViewModel.CancelCommand.Execute();
            return true;
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<BaySelectionView, BaySelectionViewModel>();

            set.Bind(_tvBaySelectionTitle).To(vm => vm.Title);
            set.Bind(_tvBaySelectionTitle).For(v => v.BindTestIdentifier()).To(vm => vm.TitleTestIdentifier);

            set.Bind(_baySelectionListView).For(v => v.ItemsSource).To(vm => vm.BayItems);
            // ItemClick runs the command with the clicked bay item as its parameter.
            set.Bind(_baySelectionListView).For(v => v.ItemClick).To(vm => vm.SelectedBayItemChangedCommand);

            set.Bind(_ivCloseBaySelection).For(v => v.BindTestIdentifier()).To(vm => vm.CloseButtonTestIdentifier);
            set.Bind(_ivCloseBaySelection).For(v => v.BindClick()).To(vm => vm.CancelCommand);

            // Nothing above takes effect until Apply is called.
            set.Apply();
        }

        /// <summary>
        /// Only a fragment presentation attribute is changed: it stops this fragment being added to
        /// the back stack. Any other attribute type is returned as the base produced it.
        /// </summary>
        public override MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            var basePresentationAttribute = base.PresentationAttribute(request);
            if (basePresentationAttribute is MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentationAttribute attribute)
            {
                attribute.AddToBackStack = false;
            }
            return basePresentationAttribute;
        }

        public override void OnDestroyView()
        {
            // Handlers are detached before the base tears the view down.
            ReleaseUI();
            base.OnDestroyView();
        }

        /// <summary>
        /// Clearing focus also reaches OnFocusChange, which brings the cover back, so the filter is
        /// closed when the fragment returns.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            if(_etBayFilter != null)
            {
                _etBayFilter.ClearFocus();
                _etBayFilter.Context.HideKeyboard(_etBayFilter);
            }
        }

        /// <summary>
        /// The null checks cover the case where OnCreateView did not get as far as InitializeUi.
        /// Each handler removed here must match one attached there.
        /// </summary>
        private void ReleaseUI()
        {
            if (_etBayFilter != null)
            {
                _etBayFilter.TextChanged -= FilterTextChanged;
                _etBayFilter.FocusChange -= OnFocusChange;
            }
            if (_llBayFilterCover != null)
            {
                _llBayFilterCover.Click -= FilterCoverClick;
            }

            if (_view != null)
                _view.Click -= View_Click;
        }

        private void InitializeUi(View view)
        {
            _view = view;
            _baySelectionListView = view.FindViewById<MvxRecyclerView>(Resource.Id.baySelection_listView);
            _baySelectionListView.SetTestIdentifier("BaySelectionList");
            _ivCloseBaySelection = view.FindViewById<ImageView>(Resource.Id.ivCloseBaySelection);
            _tvBaySelectionTitle = view.FindViewById<TextView>(Resource.Id.tvBaySelectionTitle);
            _etBayFilter = view.FindViewById<EditText>(Resource.Id.etBayFilter);
            _llBayFilterCover = view.FindViewById<LinearLayout>(Resource.Id.llBayFilterCover);

            // The guarded grid layout manager lays the items out in NumberOfColumns columns.
            _baySelectionListView.SetLayoutManager(new MvvmCross.DroidX.RecyclerView.MvxGuardedGridLayoutManager(Activity, NumberOfColumns));

            // Two decorations share one drawable, one per orientation, so lines are drawn both
            // between rows and between columns.
            var dividerItemDecoration = new DividerItemDecoration(Context, DividerItemDecoration.Horizontal);
            dividerItemDecoration.Drawable = ContextCompat.GetDrawable(Context, Resource.Drawable.divider_list_horizontal);
            _baySelectionListView.AddItemDecoration(dividerItemDecoration);
            var verticalDividerItemDecoration = new DividerItemDecoration(Context, DividerItemDecoration.Vertical);
            verticalDividerItemDecoration.Drawable = ContextCompat.GetDrawable(Context, Resource.Drawable.divider_list_horizontal);
            _baySelectionListView.AddItemDecoration(verticalDividerItemDecoration);
            // Tells the RecyclerView that changes to its items do not change its own size.
            _baySelectionListView.HasFixedSize = true;

            // Every handler added here has a matching removal in ReleaseUI.
            _etBayFilter.TextChanged += FilterTextChanged;
            _etBayFilter.FocusChange += OnFocusChange;
            _llBayFilterCover.Click += FilterCoverClick;
            _view.Click += View_Click;
        }

        /// <summary>
        /// A tap outside the filter closes it and hides the keyboard.
        /// </summary>
        private void View_Click(object sender, System.EventArgs e)
        {
            EnableSearchFilter(false);
            HideKeyBoardClick(sender, e);
        }

        private void OnFocusChange(object sender, View.FocusChangeEventArgs args)
        {
            // Only loss of focus matters; gaining focus is handled by FilterCoverClick and
            // EnableSearchFilter.
            if (!args.HasFocus)
            {
                EnableSearchFilter(false);
            }
        }

        private void FilterCoverClick(object sender, System.EventArgs e)
        {
            EnableSearchFilter(true);
        }

        /// <summary>
        /// Sends the whole current text on every change, so each keystroke runs UpdateSearchCommand
        /// once.
        /// </summary>
        private void FilterTextChanged(object sender, TextChangedEventArgs args)
        {
            ViewModel.UpdateSearchCommand.Execute(_etBayFilter.Text);
        }

        private void EnableSearchFilter(bool enable)
        {
            // The cover is shown and hidden at once: enable true gives Gone, which exposes the
            // field, and false gives Visible, which covers it again.
            _llBayFilterCover.Visibility = enable ? ViewStates.Gone : ViewStates.Visible;
            Activity.RunOnUiThread(async () =>
            {
                await Task.Delay(ShowKeyboardDelay);

                // The delay runs for both values, but focus and keyboard are requested only when
                // enabling, the fragment is still attached and the field still exists after the
                // wait; if RequestFocus fails no keyboard is shown.
                if (enable && Activity != null && _etBayFilter != null && _etBayFilter.RequestFocus())
                {
                    // Implicit asks for the keyboard without forcing it, so the system may
                    // decline.
                    InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                    imm.ShowSoftInput(_etBayFilter, ShowFlags.Implicit);
                }
            });
        }
    }
}

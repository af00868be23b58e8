/*
 * A fragment, added to the back stack in contentFrame of the WhatsNewFlowViewModel host, that
 * pages through "what's new" cards in a horizontal ViewPager2 with a tab indicator and Next and
 * Skip controls. OnCreateView finds the views, routes their clicks to ShowNextCommand and
 * CloseCommand, and sets up the pager. OnViewCreated then subscribes to the view model's state. A
 * list state fills the adapter, and a pager state sets the button texts, the skip visibility and
 * the current page. Swipes report back through UpdateSelectedIndex, and _selectedPageNumber keeps
 * page changes made by a state from being reported again.
 */
using System.Reactive.Disposables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager2.Widget;
using Google.Android.Material.Tabs;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ReactiveUI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Generated;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.WhatsNew;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.WhatsNew
{
    [MvxFragmentPresentation(ActivityHostViewModelType = typeof(WhatsNewFlowViewModel),
        FragmentContentId = Resource.Id.contentFrame, AddToBackStack = true)]
    public class WhatsNewFragment : BaseFragment<WhatsNewViewModel>, TabLayoutMediator.ITabConfigurationStrategy
    {
        /// <summary>
        /// Holds the click-to-command subscriptions so OnDestroy can dispose them together.
        /// </summary>
        private readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();
        private ViewPager2? _whatsNewViewPager;
        private TabLayout? _whatsNewTabLayout;
        private Android.Widget.Button? _nextButton;
        private Android.Widget.TextView? _skipTextView;
        private WhatsNewAdapter? _whatsNewAdapter;
        private WhatsNewViewPagerCallback? _whatsNewViewPagerCallback;
        /// <summary>
        /// Index set by the last pager state, which the page callback compares against.
        /// </summary>
        private int _selectedPageNumber;

        public override Android.Views.View? OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The views are looked up before the pager setup because SetupWhatNewViewPager uses
            // the fields that InitializeUi fills.
            return inflater.Inflate(Resource.Layout.fragment_whats_new, container, false)?.Let(it =>
            {
                InitializeUi(it);
                SetupWhatNewViewPager();
            });
        }

        public override void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Observation starts only once the view exists, so the fields the state handler
            // touches are already set.
            ObserveData();
        }

        public override void OnDestroy()
        {
            // Relies on OnCreateView having set both the pager and the callback.
            _whatsNewViewPager!.UnregisterOnPageChangeCallback(_whatsNewViewPagerCallback!);
            // Clear disposes the held subscriptions, then Dispose marks the composite itself as
            // disposed.
            _compositeDisposable.Clear();
            _compositeDisposable.Dispose();
            base.OnDestroy();
        }

        private void InitializeUi(Android.Views.View view)
        {
            _whatsNewViewPager = view.FindViewById<ViewPager2>(Resource.Id.whatsNewViewPager);
            _whatsNewTabLayout = view.FindViewById<TabLayout>(Resource.Id.whatNewTableLayout);
            _nextButton = view.FindViewById<Android.Widget.Button>(Resource.Id.btnNext);
            _skipTextView = view.FindViewById<Android.Widget.TextView>(Resource.Id.txtSkip);
            _skipTextView.SetTestIdentifier("SkipButton");

            // InvokeCommand runs ShowNextCommand on each tap only when the command can execute.
            // The subscription joins the composite for disposal.
            _nextButton?.ObservableFromClick()
                .InvokeCommand(ViewModel.ShowNextCommand)
                .DisposeWith(_compositeDisposable);
            
            _skipTextView?.ObservableFromClick()
                .InvokeCommand(ViewModel.CloseCommand)
                .DisposeWith(_compositeDisposable);
        }

        private void SetupWhatNewViewPager()
        {
            _whatsNewAdapter = new WhatsNewAdapter(BindingContext);
            // Suppresses reports for the index the last pager state set. After a state with
            // SelectedIndex 2 scrolls to page 2, the callback fires with 2 and nothing is sent. A
            // swipe to page 3 calls UpdateSelectedIndex(3).
            _whatsNewViewPagerCallback = new WhatsNewViewPagerCallback(position =>
            {
                if (position == _selectedPageNumber)
                    return;
                ViewModel.UpdateSelectedIndex(position);
            });
            _whatsNewViewPager!.Orientation = ViewPager2.OrientationHorizontal;
            _whatsNewViewPager.Adapter = _whatsNewAdapter;
            _whatsNewViewPager.RegisterOnPageChangeCallback(_whatsNewViewPagerCallback);
            // The mediator creates one tab per adapter item and keeps the tab selection in step
            // with the pager. This fragment is the tab configuration strategy.
            new TabLayoutMediator(_whatsNewTabLayout!, _whatsNewViewPager, this).Attach();
        }

        private void ObserveData()
        {
            ViewModel.WhatsNewState().Observe(state =>
            {
                switch (state)
                {
                    case WhatsNewState.WhatsNewListState listState:
                        // Replaces the adapter's items with the list state's cards.
                        _whatsNewAdapter?.Let(v => v.ItemsSource = listState.InfoCards);
                        break;
                    case WhatsNewState.WhatsNewPagerState pagerState:
                        // Set before SetCurrentItem below, so the resulting page-selected callback
                        // matches and is ignored.
                        _selectedPageNumber = pagerState.SelectedIndex;
                        _nextButton?.SetText(pagerState.PrimaryButtonText);
                        _skipTextView?.SetText(pagerState.SkipButtonText);
                        _skipTextView?.SetIsInvisible(!pagerState.ShowSkip);
                        // Scrolls smoothly to the page the view model selected.
                        _whatsNewViewPager?.SetCurrentItem(pagerState.SelectedIndex, true);
                        break;
                }
            });
        }

        /// <summary>
        /// Tabs are left with no text or icon.
        /// </summary>
        public void OnConfigureTab(TabLayout.Tab? tab, int position)
        {
        }
    }
}

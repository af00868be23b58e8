/*
 * Shows the home screen fragment for HomeViewModel and, on phones or portrait tablets, fills a
 * vertical list of items whose rows may hold their own horizontal sub-lists. OnCreateView inflates
 * the bound layout. InitializePhoneUI then looks up the views and installs the adapter and layout
 * manager, and SetupPhoneBindings runs after it because the bindings need those fields set. Taps
 * on the top bar go to a gesture listener that sends a support email, and that handler is detached
 * again in OnDestroyView. Resuming in demo mode scrolls the list to the top once per demo
 * activation, and back presses run the view model's close command.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;

using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;

using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.QuickLogin;
using SyvaTro.DrivingRangeApp.ViewModels.Home;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen
{
    [Android.Runtime.Register("syvatro.drivingrangeapp.droid.views.HomeView")]
    public class HomeView : BaseFragment<HomeViewModel>, IMvxOverridePresentationAttribute
    {
        /// <summary>
        /// Gives every position the full span count, so each item fills its own row. With the span
        /// count of 1 used in InitializePhoneUI, the grid acts as a single column.
        /// </summary>
        private class HomePhoneSpanSizeLookup : GridLayoutManager.SpanSizeLookup
        {
            private readonly int _spanCount;

            public HomePhoneSpanSizeLookup(int spanCount)
            {
                _spanCount = spanCount;
            }

            public override int GetSpanSize(int position)
            {
                return _spanCount;
            }
        }

        private class HomeViewAdapter : MvxRecyclerAdapter
        {
            public HomeViewAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // Each holder gets its own binding context, built from the parent's context and
                // the adapter's inflater holder, so a row's bindings follow that row's data
                // context.
                var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                // The holder's Id is the item layout that the template selector picks for this
                // view type.
                return new ItemViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                {
                    Id = ItemTemplateSelector.GetItemLayoutId(viewType),
                };
            }
        }

        private class ItemViewHolder : MvxRecyclerViewHolder
        {
            public ItemViewHolder(View itemView, IMvxAndroidBindingContext context)
                : base(itemView, context)
            {
                // Only item layouts that contain the sub-item list get a nested adapter; in other
                // layouts FindViewById returns null and this block is skipped.
                var recyclerView = itemView.FindViewById<MvxRecyclerView>(Resource.Id.homeView_temp_subItemRecyclerView);
                if (recyclerView != null)
                {
                    recyclerView.Adapter = new SubItemViewAdapter(context);

                    // Orientation becomes horizontal only when the layout supplies an
                    // MvxGuardedLinearLayoutManager; any other manager keeps its own setting.
                    if (recyclerView.GetLayoutManager() is MvxGuardedLinearLayoutManager guardedLayoutManager)
                    {
                        guardedLayoutManager.Orientation = LinearLayoutManager.Horizontal;
                    }
                }

                // The command and its parameter are read from the item bound at the moment of the
                // click, so recycled holders use their current item.
                itemView.Click += (s, e) =>
                {
                    if (DataContext is HomeViewModel.BaseItemViewModel item)
                    {
                        var command = item.ClickCommand;
                        if (command != null && command.CanExecute(item.CommandParameter))
                        {
                            command.Execute(item.CommandParameter);
                        }
                    }
                };
            }

            private class SubItemViewAdapter : HomeViewAdapter
            {
                public SubItemViewAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

                public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
                {
                    var holder = base.OnCreateViewHolder(parent, viewType);

                    // On phones each sub-item is sized so that all of them share the list's
                    // measured width. Example: a 1080 px parent with 3 items and margins of 30 px
                    // gives 1080 / 3 - 60 = 300 px. The width is divided as integers before the
                    // margins are subtracted.
                    if (parent.Context.Resources.GetBoolean(Resource.Boolean.is_phone))
                    {
                        var itemMargins = Conversions.DpToPx(10.0f, parent.Context);

                        var width = (parent.MeasuredWidth / ItemCount) - (2 * itemMargins);
                        holder.ItemView.LayoutParameters.Width = (int)width;
                    }

                    return holder;
                }
            }
        }

        private View _topBar;
        private MultipleTapGestureListener _tripleTapGestureListener;
        /// <summary>
        /// Set once the demo-mode scroll to the top has happened, and cleared when demo mode turns
        /// off.
        /// </summary>
        private bool _hasScrolled;
        private GridLayoutManager _layoutManager;

        private TextView _tvHomeViewBayName;
        private ImageView _ivHomeViewBayRefresh;
        private MvxRecyclerView _recyclerView;
        private BackButton _backButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_homeview, container, false);

            if (IsTabletPortraitOrPhone)
            {
                InitializePhoneUI(view);
                SetupPhoneBindings();
            }

            // Built in every configuration, so SendSupportEmailClick has a listener whenever the
            // top bar is hooked up; a qualifying tap sequence runs SendSupportEmailCommand.
            _tripleTapGestureListener = new MultipleTapGestureListener((v) => { ViewModel.SendSupportEmailCommand.Execute(); }, 3, 1500);
            // _topBar is only set by InitializePhoneUI, so other configurations skip this.
            if (_topBar != null)
            {
                _topBar.Click += SendSupportEmailClick;
            }
            return view;
        }

        private void SetupPhoneBindings()
        {
            // Disposing the set applies the bindings, so they are made only after
            // InitializePhoneUI has assigned the fields. The bay name and refresh icon show only
            // while a bay is selected, and tapping either one runs ChangeBayCommand.
            using (var set = this.CreateBindingSet<HomeView, HomeViewModel>())
            {
                set.Bind(_ivHomeViewBayRefresh).For(v => v.BindVisible()).To(vm => vm.IsBaySelected);
                set.Bind(_tvHomeViewBayName).For(v => v.BindVisible()).To(vm => vm.IsBaySelected);
                set.Bind(_tvHomeViewBayName).For(v => v.Text).To(vm => vm.SelectedBayName);
                set.Bind(_ivHomeViewBayRefresh).For(v => v.BindClick()).To(vm => vm.ChangeBayCommand);
                set.Bind(_tvHomeViewBayName).For(v => v.BindClick()).To(vm => vm.ChangeBayCommand);
                set.Bind(_recyclerView).For(v => v.BindTestIdentifier()).To(vm => vm.TableTestIdentifier);

                // The back button may be missing from the layout, and then only the other bindings
                // are made.
                if (_backButton != null)
                {
                    set.Bind(_backButton).For(v => v.BindClick()).To(vm => vm.CloseCommand);
                }
            }
        }

        protected override void OnDemoModeActivationChange(bool enabled)
        {
            base.OnDemoModeActivationChange(enabled);
            // Turning demo mode off clears the flag, so the next resume with demo mode on scrolls
            // to the top again; turning it on leaves the flag unchanged.
            _hasScrolled &= enabled;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Scrolls to the top at most once per demo activation, and _recyclerView is null
            // outside the phone setup. The grid manager is a LinearLayoutManager subclass, so the
            // cast holds for the manager set in InitializePhoneUI.
            if (_recyclerView != null && ViewModel.DemoModeEnabled && !_hasScrolled)
            {
                ((LinearLayoutManager)_recyclerView.GetLayoutManager())?.ScrollToPositionWithOffset(0, 0);
                _hasScrolled = true;
            }

            // Runs on every resume, whatever the configuration or mode.
            ViewModel.CheckBullsEyeChampionshipValidity();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The callback is registered with this fragment as lifecycle owner and turns back
            // presses into CloseCommand.
            RequireActivity().OnBackPressedDispatcher.AddCallback(this, new OnBackPressedDispatcher(true, () =>
            {
                ViewModel.CloseCommand.Execute();
            }));
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            if (_topBar != null)
            {
                // Pairs with the subscription in OnCreateView, so a destroyed view's toolbar no
                // longer holds this fragment's handler.
                _topBar.Click -= SendSupportEmailClick;
            }
        }

        private void SendSupportEmailClick(object sender, EventArgs e)
        {
            _tripleTapGestureListener.OnTap(sender, e);
        }

        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            // Places this fragment in the homeView_contentFrame container of QuickLoginConnectView
            // and keeps it off the back stack.
            var attribute = new MvxFragmentPresentationAttribute
            {
                FragmentHostViewType = typeof(QuickLoginConnectView),
                FragmentContentId = Resource.Id.homeView_contentFrame,
                AddToBackStack = false
            };

            return attribute;
        }

        public void InitializePhoneUI(View view)
        {
            // The method is public, so it repeats the configuration check that OnCreateView
            // already makes.
            if (!IsTabletPortraitOrPhone)
            {
                return;
            }

            _ivHomeViewBayRefresh = view.FindViewById<ImageView>(Resource.Id.homeView_ivChangeBay);
            _tvHomeViewBayName = view.FindViewById<TextView>(Resource.Id.homeView_tvChangeBay);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.homeView_recyclerView);

            _recyclerView.Adapter = new HomeViewAdapter((IMvxAndroidBindingContext)BindingContext);

            _layoutManager = new MvxGuardedGridLayoutManager(Context, 1);
            _layoutManager.SetSpanSizeLookup(new HomePhoneSpanSizeLookup(1));
            _recyclerView.SetLayoutManager(_layoutManager);

            _topBar = view.FindViewById(Resource.Id.homeView_toolbar);
            _backButton = view.FindViewById<BackButton>(Resource.Id.homeView_returnButton);
        }
    }
}

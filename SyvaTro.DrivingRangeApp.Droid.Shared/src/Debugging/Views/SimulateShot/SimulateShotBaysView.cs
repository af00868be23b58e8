/*
 * Full-screen dialog listing the bays from SimulateShotBaysViewModel in a two-column grid.
 * OnCreateView inflates the layout with binding, then sets up the recycler's item template, grid
 * layout manager and adapter, and only then applies the bindings. This order means the adapter is
 * already attached when Bays arrives. Tapping a cell runs SelectedBayChangedCommand. OnResume
 * stretches the dialog window over the whole screen with a transparent background.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging.Views.SimulateShot
{
    [MvxDialogFragmentPresentation]
    [Register("syvatro.drivingrangeapp.droid.debugging.views.simulateshot.SimulateShotBaysView")]
    public class SimulateShotBaysView : BaseFullScreenDialogFragment<SimulateShotBaysViewModel>
    {
        MvxRecyclerView? _baySettingsBayListView;
        DebugMenuBaySelectionListAdapter? _source;

        /// <summary>
        /// Column count passed to the grid layout manager.
        /// </summary>
        const int NumberOfColumns = 2;

        public SimulateShotBaysView()
        {
        }

        protected SimulateShotBaysView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            // The base result is discarded; the view returned comes from BindingInflate so that
            // the layout binds to this fragment's view model.
            base.OnCreateView(inflater, container, savedInstanceState);

            var view =  this.BindingInflate(Resource.Layout.Debugging_BaySettingsView, container, false);
            InitializeUi(view);
            InitializeBindings();

            return view;
        }

        void InitializeBindings()
        {
            var set = this.CreateBindingSet<SimulateShotBaysView, SimulateShotBaysViewModel>();

            set.Bind(_baySettingsBayListView).For(v => v.ItemsSource).To(vm => vm.Bays);
            // MvxRecyclerView's ItemClick executes the bound command with the tapped bay item.
            set.Bind(_baySettingsBayListView).For(v => v.ItemClick).To(vm => vm.SelectedBayChangedCommand);

            set.Apply();
        }

        void InitializeUi(View view)
        {
            _baySettingsBayListView = view.FindViewById<MvxRecyclerView>(Resource.Id.baySettings_bayListView);

            // This template is what the adapter inflates for each bay cell.
            _baySettingsBayListView.ItemTemplateId = Resource.Layout.Debugging_BaySettingsView_ItemTemplate;
            _baySettingsBayListView.SetLayoutManager(new MvvmCross.DroidX.RecyclerView.MvxGuardedGridLayoutManager(Activity, NumberOfColumns)); 

            // The fragment's binding context is handed to the adapter, whose holders build their
            // own contexts from its inflater holder.
            var bindingContext = BindingContext as IMvxAndroidBindingContext;
            _source = new DebugMenuBaySelectionListAdapter(bindingContext);
            _baySettingsBayListView.Adapter = _source;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs in OnResume, when the dialog window exists, so the window fills the screen
            // instead of wrapping its content.
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
        }
    }
}

/*
 * Dialog page for editing one shot preset, placed inside the simulate-shot host dialog.
 * OnCreateView inflates the layout with binding and sets up a toolbar with a title, a back icon
 * and a save menu. The back icon runs CloseCommand and the save item runs SavePresetCommand. The
 * toolbar handlers added in OnCreateView are removed in OnDestroyView, so a recreated view does
 * not keep the old subscriptions.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Widget;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Navigation;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging.Views.SimulateShot
{
    [Register("syvatro.drivingrangeapp.droid.debugging.views.simulateshot.SimulateShotEditPresetView")]
    public class SimulateShotEditPresetView : BaseDialogFragment<SimulateShotEditPresetViewModel>, IMvxOverridePresentationAttribute
    {
        private Toolbar _toolbar;

        public SimulateShotEditPresetView()
        {
        }

        protected SimulateShotEditPresetView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

			var view = this.BindingInflate(Resource.Layout.debugging_simulateshot_presets_edit, container, false);

            _toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            _toolbar.NavigationClick += OnNavigationClick;
            _toolbar.MenuItemClick += OnMenuItemClick;
            _toolbar.Title = "Edit Preset";
            _toolbar.SetNavigationIcon(Resource.Drawable.abc_ic_ab_back_material);
            _toolbar.InflateMenu(Resource.Menu.debugging_simulateshot_presets_edit_menu);
            
            return view; 
        }

        
        
        /// <summary>
        /// Only the save_preset item acts; any other menu item is ignored.
        /// </summary>
        private void OnMenuItemClick(object sender, Toolbar.MenuItemClickEventArgs e)
        {
            if (e.Item.ItemId == Resource.Id.save_preset)
            {
                ViewModel.SavePresetCommand.Execute();
            }
        }

        private void OnNavigationClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            ViewModel.CloseCommand.Execute();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            
            // Skipped when no toolbar was assigned, so destroying the view never dereferences null
            // here.
            if (_toolbar != null)
            {
                _toolbar.NavigationClick -= OnNavigationClick;
                _toolbar.MenuItemClick -= OnMenuItemClick;
            }
        }
        
        /// <summary>
        /// Overrides the fragment's presentation. The page goes into the
        /// debuggingHostViewFragmentContainer of SimulateShotsHostView, hosted by
        /// SimulateShotHostViewModel, and is added to the back stack.
        /// </summary>
        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            return new MvxAdvancedFragmentPresentationAttribute
            {
                DialogFragmentHostViewModelType = typeof(SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot.SimulateShotHostViewModel),
                FragmentHostViewType = typeof(SimulateShotsHostView),
                FragmentContentId = Resource.Id.debuggingHostViewFragmentContainer,
                AddToBackStack = true
            };
        }
    }
}

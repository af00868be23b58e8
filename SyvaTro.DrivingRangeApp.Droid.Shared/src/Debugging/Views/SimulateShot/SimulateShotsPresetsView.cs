/*
 * Presets list page shown inside the simulate-shot host dialog, where a swipe to the left deletes
 * a row. OnCreateView inflates the layout with binding, titles the toolbar and attaches an
 * ItemTouchHelper to the recycler. The helper's callback holds the view model and passes a swiped
 * row's data context to DeletePresetCommand. While a swipe is in progress, only the row's
 * foreground child is moved and the rest of the row stays in place. PresentationAttribute places
 * the page in the host container and adds it to the back stack.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.DroidX.RecyclerView;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Navigation;
using SimulateShotHostViewModel = SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot.SimulateShotHostViewModel;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging.Views.SimulateShot
{
    [Register("syvatro.drivingrangeapp.droid.debugging.views.simulateshot.SimulateShotsPresetsView")]
    public class SimulateShotsPresetsView : BaseDialogFragment<SimulateShotPresetsViewModel>, IMvxOverridePresentationAttribute
    {
        private Toolbar _toolbar;

        public SimulateShotsPresetsView()
        {
        }

        protected SimulateShotsPresetsView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

			var view = this.BindingInflate(Resource.Layout.debugging_simulateshot_presets, container, false);

            _toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            _toolbar.Title = "Presets";
            
            // The view id spelled "recyler" must match the layout resource as written.
            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyler);

            // The callback captures the ViewModel reference as it is at this point; the helper
            // then handles swipe gestures on the recycler.
            var itemTouchHelper = new ItemTouchHelper(new SwipeToDeleteCallback(ViewModel));
            itemTouchHelper.AttachToRecyclerView(recyclerView);
            
            return view;
        }
        
        /// <summary>
        /// Swipe handler: it allows only left swipes, rejects reordering, and moves only the child
        /// with the foreground id, so the rest of the row stays still beneath it.
        /// </summary>
        public class SwipeToDeleteCallback : ItemTouchHelper.SimpleCallback 
        {
            private readonly SimulateShotPresetsViewModel _viewModel;

            /// <summary>
            /// JNI constructor. When the wrapper is built this way _viewModel stays null, and the
            /// null-conditional in OnSwiped then does nothing.
            /// </summary>
            public SwipeToDeleteCallback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Drag directions of 0 disable drag-to-move; ItemTouchHelper.Left is the only swipe
            /// direction recognized.
            /// </summary>
            public SwipeToDeleteCallback(SimulateShotPresetsViewModel viewModel) : base(0, ItemTouchHelper.Left) {
                _viewModel = viewModel;
            }
            
            public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
            {
                // Returning false rejects every move.
                return false;
            }

            public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
            {
                // Only MvvmCross holders carry a DataContext, so a swipe on any other holder is
                // ignored.
                if (viewHolder is MvxRecyclerViewHolder holder)
                {
                    _viewModel?.DeletePresetCommand.Execute(holder.DataContext);
                }
            }

            public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY,
                int actionState, bool isCurrentlyActive)
            {
                // Passing the foreground child instead of the whole item makes DefaultUIUtil
                // translate only that child by dX; for example, dX of -200 shifts the foreground
                // 200 pixels left.
                var foregroundView = viewHolder.ItemView.FindViewById(Resource.Id.foreground);
                ItemTouchHelper.Callback.DefaultUIUtil.OnDraw (c, recyclerView, foregroundView, dX, dY, actionState, isCurrentlyActive);
            }

            public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                var foregroundView = viewHolder.ItemView.FindViewById(Resource.Id.foreground);
                // Resets the foreground child's drawing state once the swipe finishes or is
                // cancelled, so a recycled row does not appear shifted.
                ItemTouchHelper.Callback.DefaultUIUtil.ClearView(foregroundView);
            }

            public override void OnChildDrawOver(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY,
                int actionState, bool isCurrentlyActive)
            {
                // Uses the same foreground child as OnChildDraw, so the draw-over pass follows the
                // moved view.
                var foregroundView = viewHolder.ItemView.FindViewById(Resource.Id.foreground);
                ItemTouchHelper.Callback.DefaultUIUtil.OnDrawOver(c, recyclerView, foregroundView, dX, dY, actionState,
                    isCurrentlyActive);
            }
        }

        /// <summary>
        /// Same placement as the edit-preset page, so both pages use one host container and its
        /// back stack.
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

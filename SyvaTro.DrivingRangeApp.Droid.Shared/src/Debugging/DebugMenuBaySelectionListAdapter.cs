/*
 * Recycler adapter for the bay selection grid. For each row it creates a
 * SimulateShotBaysViewHolder with a fresh binding context built from the adapter's layout inflater
 * holder. View types and layout choice are left to the base adapter.
 */
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using SyvaTro.DrivingRangeApp.Droid.Shared.Debugging.Views.SimulateShot;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging
{
    public class DebugMenuBaySelectionListAdapter : MvxRecyclerAdapter
    {
        public DebugMenuBaySelectionListAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A per-holder context lets each row bind to its own item, not to the screen's data
            // context.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new SimulateShotBaysViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext);
        }
    }
}

/*
 * Recycler adapter for debug menu entries. Every row reports the same view type, so any holder can
 * be reused at any position. Each new holder gets its own binding context that shares the
 * adapter's layout inflater holder.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;

using MvvmCross.DroidX.RecyclerView;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging
{
    public class DebugMenuAdapter : MvxRecyclerAdapter
    {
        public DebugMenuAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
            // Set to true so the list reloads every time ItemsSource is assigned, even when the
            // same collection is assigned again.
            ReloadOnAllItemsSourceSets = true;
        }
        
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new DebugMenuViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext);
        }

        public override int GetItemViewType(int position)
        {
            // A single fixed value for every position means there is only one holder kind, the
            // DebugMenuViewHolder layout.
            return Resource.Layout.DebugMenuViewHolder;
        }
    }
}

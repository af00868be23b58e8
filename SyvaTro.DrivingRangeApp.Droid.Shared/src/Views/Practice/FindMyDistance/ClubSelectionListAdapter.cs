/*
 * Builds the recycler adapter for the club grid so that a tap on a cell's checkbox runs the same
 * item command as a tap on the cell. The selection type given at construction is passed to every
 * custom view holder, which uses it to choose its bindings.
 */
using Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using AndroidX.RecyclerView.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance
{
    public class ClubSelectionListAdapter : MvxRecyclerAdapter
    {
        private readonly ClubSelectionView.ClubSelectionType _clubSelectionType;

        public ClubSelectionListAdapter(IMvxAndroidBindingContext bindingContext, ClubSelectionView.ClubSelectionType clubSelectionType) : base(bindingContext)
        {
            _clubSelectionType = clubSelectionType;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Only the club_bag_menu_cell view type gets the custom holder, with a binding context
            // built from the parent's context and the adapter's inflater holder. Every other view
            // type uses the default MvvmCross holder.
            if (viewType == Resource.Layout.club_bag_menu_cell)
            {
                var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder, null);
                var viewHolder = new ClubSelectionListViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext, _clubSelectionType);
                viewHolder.SetOnCheckBoxCheckedEvent((obj, args) => { OnCheckboxClicked(viewHolder); });
                return viewHolder;
            }

            return base.OnCreateViewHolder(parent, viewType);
        }

        private void OnCheckboxClicked(ClubSelectionListViewHolder viewHolder)
        {
            // The item is looked up by the holder's current AdapterPosition when the click
            // happens, not when the holder is created. This means a recycled or moved cell still
            // sends the item it now shows.
            ItemClick.Execute(GetItem(viewHolder.AdapterPosition));
        }
    }
}

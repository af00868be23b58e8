/*
 * Creates the row holders for the edit-profile action list and treats each view type as the layout
 * resource id of the row. For every new row it makes a binding context from the parent's Context
 * and the adapter's inflater holder, and inflates that layout through the base adapter. It then
 * returns the holder class that matches the layout; any other view type throws.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Cells
{
    using System;
    using Android.Views;
    using Android.Runtime;
    using AndroidX.RecyclerView.Widget;
    using MvvmCross.DroidX.RecyclerView;
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    public class PlayerEditProfileActionRecyclerAdapter : MvxRecyclerAdapter
    {
        public PlayerEditProfileActionRecyclerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        { }

        public PlayerEditProfileActionRecyclerAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context, so its bindings follow only that row's
            // data context.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            var itemView = InflateViewForHolder(parent, viewType, bindingContext);

            switch (viewType)
            {
                case Resource.Layout.player_edit_profile_action_list_item:
                    return new PlayerEditProfileActionListViewHolder(itemView, bindingContext);

                case Resource.Layout.player_edit_profile_action_button_item:
                    return new PlayerEditProfileActionButtonViewHolder(itemView, bindingContext);

                case Resource.Layout.player_edit_profile_action_label_item:
                    return new PlayerEditProfileActionLabelViewHolder(itemView, bindingContext);

                default:
                    // This is reached for a layout id outside these three, and it fails
                    // immediately instead of returning no holder.
                    throw new ArgumentOutOfRangeException(nameof(viewType), "Undefined model type!");
            }
        }
    }
}

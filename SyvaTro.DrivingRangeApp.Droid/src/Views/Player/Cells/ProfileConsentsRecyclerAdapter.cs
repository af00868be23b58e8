/*
 * Creates rows for the profile consent list: header rows go through the base adapter, consent rows
 * get a ProfileConsentItemViewHolder with their own binding context, and any other view type
 * throws. Before the base binds a row, a row whose consent item has no link loses its foreground,
 * so it shows no touch ripple.
 */
using Android.Runtime;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;

using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

using SyvaTro.DrivingRangeApp.Models.Player;

using System;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Cells
{
    public class ProfileConsentsRecyclerAdapter : MvxRecyclerAdapter
    {
        public ProfileConsentsRecyclerAdapter(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public ProfileConsentsRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case Resource.Layout.profile_consent_header_item:
                    return base.OnCreateViewHolder(parent, viewType);
                    
                case Resource.Layout.profile_consents_item:
                    var bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder, null);
                    return new ProfileConsentItemViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext);

                default:
                    // Only the two consent layouts are expected as view types, so an unknown one
                    // is treated as an error instead of being created by the base adapter.
                    throw new ArgumentOutOfRangeException(nameof(viewType), "Undefined model type!");
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if(GetItem(position) is ProfileConsentModel.Item rowItem && string.IsNullOrEmpty(rowItem.Link))
            {
                var itemLayout = holder.ItemView.FindViewById<ConstraintLayout>(Resource.Id.profile_consent_item_layout);
                // A row whose layout lacks this id returns null here and is left unchanged.
                if (itemLayout != null)
                {
                    // The ripple effect is still there because it's a constraint layout attribute. Remove it on the constraint layout directly.
                    itemLayout.Foreground = null;
                }
            }
            // The base call runs after the foreground change and binds the item as the row's data
            // context.
            base.OnBindViewHolder(holder, position);
        }
    }
}

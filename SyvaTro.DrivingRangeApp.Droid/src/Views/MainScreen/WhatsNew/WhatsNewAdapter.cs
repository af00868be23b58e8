/*
 * A RecyclerView adapter that shows InfoCard items with one layout, item_whats_new_info, whose
 * resource id also serves as the view type. Each holder gets its own binding context and finds its
 * image, header and body views once. It binds them to the item's ImageName, HeaderText and
 * BodyText once the item is set as its data context.
 */
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Generated;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.WhatsNew
{
    public class WhatsNewAdapter : MvxRecyclerAdapter
    {
        public WhatsNewAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Without a binding context, holder creation falls back to the base adapter.
            if (BindingContext == null)
                return base.OnCreateViewHolder(parent, viewType);
            // A fresh context per holder, sharing the parent's layout inflater holder, lets each
            // row bind to its own item.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new ItemViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext);
        }

        /// <summary>
        /// The same layout id comes back for every position. OnCreateViewHolder passes it on to
        /// InflateViewForHolder as the view type.
        /// </summary>
        public override int GetItemViewType(int position) => Resource.Layout.item_whats_new_info;

        private class ItemViewHolder : MvxRecyclerViewHolder
        {
            private readonly Android.Widget.ImageView _cardImageView;
            private readonly Android.Widget.TextView _headerTextView;
            private readonly Android.Widget.TextView _bodyTextView;

            public ItemViewHolder(Android.Views.View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
            {
                _cardImageView = itemView.FindViewById<Android.Widget.ImageView>(Resource.Id.imgCard);
                _headerTextView = itemView.FindViewById<Android.Widget.TextView>(Resource.Id.txtCardHeader);
                _bodyTextView = itemView.FindViewById<Android.Widget.TextView>(Resource.Id.txtCardBody);
                InitializeBindings();
            }

            private void InitializeBindings()
            {
                // DelayBind postpones building the bindings until the holder's data context is
                // first set. They are then built once per holder, not on every rebind.
                this.DelayBind(() =>
                {
                    var set = this.CreateBindingSet<ItemViewHolder, InfoCard>();

                    // Shows the drawable whose resource name is the card's ImageName.
                    set.Bind(_cardImageView).For(v => v.BindDrawableName()).To(ic => ic.ImageName);
                    // Without For, the text view binds through its default target, its text.
                    set.Bind(_headerTextView).To(ic => ic.HeaderText);
                    set.Bind(_bodyTextView).To(ic => ic.BodyText);

                    // This set is not in a using block, so it has to be applied explicitly.
                    set.Apply();
                });
            }
        }
    }
}

/*
 * Feeds the activity grid with two kinds of rows: a bound activity card for real items and a
 * loading spinner for null items. GetItemViewType picks the kind, and OnCreateViewHolder builds
 * the matching holder with its own binding context. ActivityListSpanSize reads the same view types
 * to make the spinner span the full width.
 */
using System;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.ProgressIndicator;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.AppCore;
using CircularProgressIndicator = Google.Android.Material.ProgressIndicator.CircularProgressIndicator;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    public class ActivityGridTabAdapter : MvxRecyclerAdapter
    {
        public const int ActivityView = 0;
        public const int ProgressView = 1;

        public ActivityGridTabAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Without a binding context this falls back to MvvmCross's default holder creation.
            if (BindingContext == null)
            {
                return base.OnCreateViewHolder(parent, viewType);
            }

            // Each holder gets a new binding context that shares the adapter's layout inflater
            // holder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            RecyclerView.ViewHolder holder = null;
            switch (viewType)
            {
                case ActivityView:
                    // Cards are created in code, not inflated; the holder sets up their bindings.
                    var itemView = new ActivityCardView(parent.Context);
                    holder = new ActivityCardViewHolder(itemView, bindingContext);
                    break;
                case ProgressView:
                    var progressBarView =
                        InflateViewForHolder(parent, Resource.Layout.view_progressbar, bindingContext);
                    holder = new ProgressViewHolder(progressBarView, bindingContext);
                    break;
                default:
                    // Only the two constants are produced by GetItemViewType, so this is reached
                    // only when a caller passes another type.
                    throw new ArgumentException("Not Supported view type");
            }

            return holder;
        }

        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            // A null item at a position marks the loading placeholder.
            return item == null ? ProgressView : ActivityView;
        }

        class ProgressViewHolder : MvxRecyclerViewHolder
        {
            public ProgressViewHolder(View itemView, IMvxAndroidBindingContext context)
                : base(itemView, context)
            {
                var progressIndicator =
                    itemView.FindViewById<CircularProgressIndicator>(Resource.Id.progressIndicator);
                // The spinner is tinted with the SyvatroOrange colour resource; it is skipped if
                // the layout has no progressIndicator view.
                progressIndicator?.SetIndicatorColor(ContextCompat.GetColor(itemView.Context, Resource.Color.SyvatroOrange));
            }
        }
    }
}

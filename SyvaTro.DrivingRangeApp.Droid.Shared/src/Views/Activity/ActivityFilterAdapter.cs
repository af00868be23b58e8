/*
 * Supplies the rows of the activity filter popup: each row shows a filter title and shows a
 * checkmark only for the selected filter. GetView inflates a row the first time, stores a holder
 * in the row's Tag, and reuses both when the list passes back a recycled view. The item for each
 * position is read from ItemsSource, which has to enumerate ActivityListFilterModel objects.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Views;
using Java.Lang;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared;
using SyvaTro.DrivingRangeApp.Models.ActivityList;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    public class ActivityFilterAdapter : MvxAdapter
    {
        public ActivityFilterAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context,
            bindingContext)
        {
        }

        public ActivityFilterAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ItemViewHolder holder;
            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                if (inflater == null)
                {
                    throw new InvalidOperationException("LayoutInflater is null, cannot inflate view.");
                }

                // Passing the parent with attachToRoot false applies the parent's layout params
                // without adding the row, because the list adds it itself.
                convertView = inflater.Inflate(Resource.Layout.view_filter_popup, parent, false);
                if (convertView == null)
                {
                    throw new InvalidOperationException("Inflated view is null, cannot use it");
                }

                holder = new ItemViewHolder(convertView);
                // Storing the holder in Tag lets recycled rows skip the FindViewById lookups.
                convertView.Tag = holder;
            }
            else
            {
                // The cast expects every recycled view to have come from this method; a view
                // tagged with anything else throws InvalidCastException.
                holder = (ItemViewHolder) convertView.Tag;
            }

            // If ItemsSource is not an enumerable of ActivityListFilterModel, the as-cast gives
            // null and ElementAt throws; for sources that are not lists, ElementAt walks the
            // sequence up to the position.
            var item = (ItemsSource as System.Collections.Generic.IEnumerable<ActivityListFilterModel>).ElementAt(position);
            holder.bind(item);
            return convertView;
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag only accepts Java objects.
        /// </summary>
        private class ItemViewHolder : Java.Lang.Object
        {
            private Android.Widget.TextView Title { get; }
            private Android.Widget.ImageView CheckMark { get; }

            public ItemViewHolder(View view)
            {
                Title = view.FindViewById<Android.Widget.TextView>(Resource.Id.title);
                CheckMark = view.FindViewById<Android.Widget.ImageView>(Resource.Id.checkmark);
            }

            public void bind(ActivityListFilterModel model)
            {
                Title.Text = model.Title;
                // Unselected rows use Gone, so the checkmark takes no space in the row.
                CheckMark.Visibility = model.IsSelected ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}

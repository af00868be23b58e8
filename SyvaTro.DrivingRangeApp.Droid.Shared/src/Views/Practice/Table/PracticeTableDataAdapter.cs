/*
 * A recycler adapter that draws TableRowItem data rows. Each view holder finds its cell TextViews
 * by the resource names tvRowCell0, tvRowCell1 and onward. Binding a row fills cells from Values,
 * hides unused cells, shades average and consistency rows, and shows or hides the delete column. A
 * tap on a holder's delete icon raises OnItemDeleted with the row item as sender, and that event
 * leads to the adapter's OnDeleteClicked subscribers.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.ResourceHelpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table
{
    public class PracticeTableDataAdapter : PracticeTableBaseAdapter
    {
        public event EventHandler OnDeleteClicked;

        protected PracticeTableDataAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public PracticeTableDataAdapter(IMvxAndroidBindingContext bindingContext, bool showDeleteColumn = false) : base(bindingContext, showDeleteColumn)
        {
            // Repeats the assignment the base constructor already makes.
            ShowDeleteColumn = showDeleteColumn;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context built from the parent's context and the
            // adapter's inflater holder, with no data context.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder, null);
            // MaxRowCells is only the fallback cell count; the holder uses the row layout's child
            // count when llRowContent exists.
            var holder = new PracticeTableDataViewHolder(this.InflateViewForHolder(parent, viewType, bindingContext), bindingContext, MaxRowCells);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is PracticeTableDataViewHolder tableDataViewHolder)
            {
                // Get value of each row
                var item = this.GetItem(position) as TableRowItem;

                // Show data per cell basis
                if (item != null)
                {
                    // Both backgrounds are set on every bind because holders are reused between
                    // summary rows and shot rows.
                    if (item.IsAverage || item.IsConsistency)
                    {
                        tableDataViewHolder.RowContent.SetBackgroundResource(Resource.Color.white_3);
                    }
                    else
                    {
                        tableDataViewHolder.RowContent.SetBackgroundResource(Resource.Color.white);
                    }

                    tableDataViewHolder.Item = item;

                    // Removing and then adding the delegate leaves one subscription per holder
                    // across rebinds. The adapter's current handler list is copied at bind time,
                    // so a subscriber added to OnDeleteClicked later reaches a holder only after
                    // it is bound again.
                    tableDataViewHolder.OnItemDeleted -= OnDeleteClicked;
                    tableDataViewHolder.OnItemDeleted += OnDeleteClicked;

                    if (ShowDeleteColumn)
                    {
                        tableDataViewHolder.DeleteColumn.Visibility = ViewStates.Visible;
                        // Invisible keeps the icon's space on summary rows, so their cells stay
                        // aligned with the shot rows that show the icon.
                        if (item.IsAverage || item.IsConsistency)
                        {
                            tableDataViewHolder.DeleteImageView.Visibility = ViewStates.Invisible;
                        }
                        else
                        {
                            tableDataViewHolder.DeleteImageView.Visibility = ViewStates.Visible;
                        }
                    }
                    else
                    {
                        // Gone removes the column's space entirely, so the value cells take up the
                        // full row width.
                        tableDataViewHolder.DeleteColumn.Visibility = ViewStates.Gone;
                    }

                    // Update cell views visiblity and content 
                    // NOTE: The cells are defined the amount of maximum parameters available in the report.
                    // Cells without a value are hidden.
                    for (var i = 0; i < tableDataViewHolder.RowCells.Count; i++)
                    {
                        var cell = tableDataViewHolder.RowCells[i];

                        // With 5 cells and 3 values, cells 0 to 2 show text and cells 3 and 4 are
                        // hidden. Values beyond the cell count are not shown.
                        if (item.Values.Count > i)
                        {
                            cell.Text = item.Values[i];
                            cell.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            // Cells beyond the row's values are hidden; the branch above shows
                            // them again when a reused holder gets a longer row.
                            cell.Visibility = ViewStates.Gone;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds one row's views and turns a delete-icon tap into OnItemDeleted carrying the bound
        /// item.
        /// </summary>
        private class PracticeTableDataViewHolder : MvxRecyclerViewHolder
        {
            private bool _disposed;
            public TableRowItem Item { get; set; }

            public event EventHandler OnItemDeleted;

            public LinearLayout RowContent { get; set; }

            public LinearLayout DeleteColumn { get; set; }

            public ImageView DeleteImageView { get; set; }

            public System.Collections.Generic.List<TextView> RowCells { get; set; }

            public PracticeTableDataViewHolder(View itemView, IMvxAndroidBindingContext bindingContext, int maxRowCells) : base(itemView, bindingContext)
            {
                DeleteImageView = itemView.FindViewById<ImageView>(Resource.Id.ivRowCell_Delete);
                DeleteImageView.Click += OnDeletedClicked;
                DeleteColumn = itemView.FindViewById<LinearLayout>(Resource.Id.tvRowCell_Delete_Column);
                RowContent = itemView.FindViewById<LinearLayout>(Resource.Id.llRowContent);

                if (RowContent != null)
                {
                    // With 8 children, the holder looks up tvRowCell0 to tvRowCell7. An id that
                    // does not resolve is skipped, so later cells move down one index in RowCells.
                    maxRowCells = RowContent.ChildCount;
                }

                RowCells = new System.Collections.Generic.List<TextView>();

                for (var i = 0; i < maxRowCells; i++)
                {
                    var textView = itemView.FindViewById<TextView>(itemView.Context.Resources.GetIdentifier("tvRowCell" + i.ToString(), "id", itemView.Context.PackageName));
                    if (textView != null)
                    {
                        RowCells.Add(textView);
                    }
                }
            }

            private void OnDeletedClicked(object sender, EventArgs e)
            {
                // The row item is passed as sender, so the table view can match it by Id.
                OnItemDeleted(Item, e);
            }

            protected override void Dispose(bool disposing)
            {
                // The guard lets Dispose run its cleanup only once, even when it is called
                // repeatedly.
                if (_disposed)
                {
                    return;
                }

                if (disposing)
                {
                    if (DeleteImageView != null)
                    {
                        DeleteImageView.Click -= OnDeletedClicked;
                    }
                }

                _disposed = true;

                base.Dispose(disposing);
            }
        }
    }
}

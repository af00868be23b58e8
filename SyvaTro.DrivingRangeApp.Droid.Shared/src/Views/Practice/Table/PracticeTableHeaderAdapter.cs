/*
 * Binds the header rows of the practice table: one row of column titles and one row of units. Each
 * view holder finds its cell TextViews by resource name. OnBindViewHolder fills the delete-column
 * label and the cells from the row's values, styles titles by the normalized flag and units with a
 * fixed style, and then sets the row background. The normalized and report flags are set at
 * construction, and SetIsNormalized affects only rows bound after the call, because it requests no
 * rebind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table
{
    public class PracticeTableHeaderAdapter : PracticeTableBaseAdapter
    {
        /// <summary>
        /// Chooses the normalized text style for column titles and is read on each bind.
        /// </summary>
        private bool _isNormalized;
        /// <summary>
        /// When true, header rows get plain white instead of the white_3 color resource.
        /// </summary>
        private bool _isPracticeReport;

        protected PracticeTableHeaderAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public PracticeTableHeaderAdapter(IMvxAndroidBindingContext bindingContext, bool isNormalized = false, bool isPracticeReport = false) : base(bindingContext, false)
        {
            _isNormalized = isNormalized;
            _isPracticeReport = isPracticeReport;
        }

        /// <summary>
        /// Visible rows restyle only after the caller triggers a rebind.
        /// </summary>
        public void SetIsNormalized(bool isNormalized)
        {
            _isNormalized = isNormalized;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context, built from the parent's context and the
            // adapter's inflater holder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new PracticeTableHeaderViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext, MaxRowCells);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var tableHeaderViewHolder = holder as PracticeTableHeaderViewHolder;

            if (tableHeaderViewHolder != null)
            {
                var rowItem = GetItem(position) as TableRowItem;

                // Dummy rows, rows that are not a TableRowItem, and rows without values leave the
                // holder as it was last bound.
                if (rowItem != null && rowItem.TableRowType != TableRowType.Dummy && rowItem.Values != null)
                {
                    if (rowItem.TableRowType == TableRowType.ColumnHeaders)
                    {
                        tableHeaderViewHolder.DeleteColumn.Text = Resources.Strings.Delete;
                    }
                    else if (rowItem.TableRowType == TableRowType.ColumnUnits)
                    {
                        // The units row shows a single space in the delete column, so only the
                        // title row carries the delete label.
                        tableHeaderViewHolder.DeleteColumn.Text = " ";
                    }

                    tableHeaderViewHolder.DeleteColumn.Visibility = ShowDeleteColumn ? ViewStates.Visible : ViewStates.Gone;

                    // Cells beyond the row's values are hidden, and cells within them are made
                    // visible again, so a recycled holder shows every cell that has a value.
                    for (var cellIndex = 0; cellIndex < tableHeaderViewHolder.RowCells.Count; cellIndex++)
                    {
                        var cell = tableHeaderViewHolder.RowCells[cellIndex];

                        if (cellIndex < rowItem.Values.Count)
                        {
                            cell.Text = rowItem.Values[cellIndex];
                            cell.Visibility = ViewStates.Visible;

                            if (rowItem.TableRowType == TableRowType.ColumnHeaders)
                            {
                                cell.SetTextAppearance(_isNormalized
                                    ? Resource.Style.TableCellHeaderTop_Normalized
                                    : Resource.Style.TableCellHeaderTop);
                            }
                            else if (rowItem.TableRowType == TableRowType.ColumnUnits)
                            {
                                cell.SetTextAppearance(Resource.Style.TableCellHeaderBottom);
                            }
                        }
                        else
                        {
                            cell.Visibility = ViewStates.Gone;
                        }
                    }

                    var whiteColor = new Color(ResourcesCompat.GetColor(tableHeaderViewHolder.ItemView.Resources, Resource.Color.white_3, null));

                    tableHeaderViewHolder.RowContent.SetBackgroundColor(_isPracticeReport ? System.Drawing.Color.White.ToAndroidColor() : whiteColor);
                }
            }
        }

        /// <summary>
        /// Collects the row container, the two delete-column labels and the numbered cells once per
        /// inflated view.
        /// </summary>
        private class PracticeTableHeaderViewHolder : MvxRecyclerViewHolder
        {
            public LinearLayout RowContent { get; set; }
            public TextView DeleteColumn { get; set; }
            public TextView DeleteColumnHeader { get; set; }
            public List<TextView> RowCells { get; set; }

            public PracticeTableHeaderViewHolder(View itemView, IMvxAndroidBindingContext bindingContext, int maxRowCells)
                : base(itemView, bindingContext)
            {
                DeleteColumn = itemView.FindViewById<TextView>(Resource.Id.tvRowCellHeaderTop_Delete_Column);
                DeleteColumnHeader = itemView.FindViewById<TextView>(Resource.Id.tvRowCellHeaderBottom_Delete_Column);
                RowContent = itemView.FindViewById<LinearLayout>(Resource.Id.llRowContent);

                if (RowContent != null)
                {
                    // When the layout has a row container, its child count replaces the adapter's
                    // MaxRowCells as the number of ids to probe; for example, 12 children means
                    // tvRowCell0 to tvRowCell11 are looked up.
                    maxRowCells = RowContent.ChildCount;
                }

                RowCells = new List<TextView>();

                for (var cellIndex = 0; cellIndex < maxRowCells; cellIndex++)
                {
                    // Ids are resolved by name at runtime, so a layout must name its cells
                    // tvRowCell followed by a zero-based index.
                    var rowCell = itemView.FindViewById<TextView>(itemView.Context.Resources.GetIdentifier("tvRowCell" + cellIndex, "id", itemView.Context.PackageName));

                    // Missing ids are skipped, so RowCells can be shorter than the count probed,
                    // and its positions then no longer match the id suffixes, which shifts the
                    // value each cell receives.
                    if (rowCell != null)
                    {
                        RowCells.Add(rowCell);
                    }
                }
            }
        }
    }
}

/*
 * Abstract recycler adapter base for practice tables. It holds the delete-column flag and a
 * default cell limit, and reports each row's position as its id.
 */
using System;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table
{
    public abstract class PracticeTableBaseAdapter : MvvmCross.DroidX.RecyclerView.MvxRecyclerAdapter
    {
        public bool ShowDeleteColumn { get; set; }

        /// <summary>
        /// Subclasses pass this on as the number of cells to look for in a row.
        /// </summary>
        protected int MaxRowCells = 20;

        protected PracticeTableBaseAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected PracticeTableBaseAdapter(IMvxAndroidBindingContext bindingContext, bool showDeleteColumn = false) : base(bindingContext)
        {
            ShowDeleteColumn = showDeleteColumn;
        }

        /// <summary>
        /// The row at position 3 reports id 3, so an id follows the position rather than the row's
        /// content.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
    }
}

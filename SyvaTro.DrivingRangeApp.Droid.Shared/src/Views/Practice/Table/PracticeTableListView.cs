/*
 * Data-row variant of the practice table list: it is built around a PracticeTableDataAdapter,
 * toggles the delete column and exposes a delete-click event.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using SyvaTro.DrivingRangeApp.Models;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table
{
    [Android.Runtime.Register("syvatro.drivingrangeapp.droid.shared.views.PracticeTableListView")]
    public class PracticeTableListView : PracticeTableBaseListView
    {
        /// <summary>
        /// Raised with the original sender and arguments whenever
        /// ActivityTableListView_OnDeleteClicked runs.
        /// </summary>
        public event EventHandler OnDeleteClicked; 
        
        protected PracticeTableListView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PracticeTableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PracticeTableListView(Context context, IAttributeSet attrs, PracticeTableDataAdapter adapter) : base(context, attrs, adapter)
        {
        }

        public PracticeTableListView(Context context, IAttributeSet attrs, PracticeTableDataAdapter adapter, IReadOnlyList<TMParameter> parameters) : base(context, attrs, adapter, parameters)
        {
        }

        public override void ShowDeleteColumn(bool showDeleteColumn = false)
        {
            var adapter = (Adapter as PracticeTableDataAdapter);

            // If the adapter is missing or of another type, the call does nothing; otherwise the
            // flag is set and all rows are rebound so the change shows.
            if (adapter != null)
            {
                adapter.ShowDeleteColumn = showDeleteColumn;
                adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Has the EventHandler signature, so it can be attached to a delete-click source and pass
        /// its events on unchanged.
        /// </summary>
        private void ActivityTableListView_OnDeleteClicked(object sender, EventArgs e)
        {
            OnDeleteClicked?.Invoke(sender, e);
        }
    }
}

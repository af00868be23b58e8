/*
 * Header variant of the practice table list: it is constructed around a PracticeTableHeaderAdapter
 * and adds only the delete-column toggle.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using SyvaTro.DrivingRangeApp.Models;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table
{
    /// <summary>
    /// The registered Java name lets layouts and the Android runtime create this view by that name.
    /// </summary>
    [Android.Runtime.Register("syvatro.drivingrangeapp.droid.shared.views.PracticeTableHeaderView")]
    public class PracticeTableHeaderView : PracticeTableBaseListView
    {
        protected PracticeTableHeaderView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PracticeTableHeaderView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PracticeTableHeaderView(Context context, IAttributeSet attrs, PracticeTableHeaderAdapter adapter) : base(context, attrs, adapter)
        {
        }

        public PracticeTableHeaderView(Context context, IAttributeSet attrs, PracticeTableHeaderAdapter adapter, IReadOnlyList<TMParameter> parameters) : base(context, attrs, adapter, parameters)
        {
        }

        public override void ShowDeleteColumn(bool showDeleteColumn = false)
        {
            var adapter = (Adapter as PracticeTableHeaderAdapter);

            adapter.ShowDeleteColumn = showDeleteColumn;
            // Rebinding every row is what applies the new flag, since the header adapter reads
            // ShowDeleteColumn only in OnBindViewHolder.
            adapter.NotifyDataSetChanged();
        }
    }
}

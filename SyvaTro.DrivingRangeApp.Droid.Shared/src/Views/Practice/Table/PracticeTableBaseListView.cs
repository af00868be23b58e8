/*
 * Recycler view base for practice table lists. Its constructors can set the adapter directly and
 * keep the table's parameter list for subclasses. ShowDeleteColumn and OnDestroy do nothing here
 * and are hooks for subclasses to override.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using MvvmCross.DroidX.RecyclerView;
using SyvaTro.DrivingRangeApp.Models;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table
{
    public class PracticeTableBaseListView : MvxRecyclerView
    {
        /// <summary>
        /// Set only by the four-argument constructor and null after any other constructor.
        /// </summary>
        protected IReadOnlyList<TMParameter> _parameters;

        public PracticeTableBaseListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PracticeTableBaseListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public PracticeTableBaseListView(Context context, IAttributeSet attrs, IMvxRecyclerAdapter adapter, IReadOnlyList<TMParameter> parameters) : base(context, attrs)
        {
            _parameters = parameters;
            Adapter = adapter;
        }

        public PracticeTableBaseListView(Context context, IAttributeSet attrs, IMvxRecyclerAdapter adapter) : base(context, attrs)
        {
            Adapter = adapter;
        }

        protected PracticeTableBaseListView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Empty by default; subclasses override it to react to the delete-column flag.
        /// </summary>
        public virtual void ShowDeleteColumn(bool showDeleteColumn = false)
        {
        }

        public virtual void OnDestroy()
        {
        }
    }
}

/*
 * This grid layout manager for a RecyclerView reports both scroll axes as unavailable, so the grid
 * itself never scrolls.
 */
using Android.Content;
using Android.Runtime;
using MvvmCross.DroidX.RecyclerView;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice
{
    public class NonScrollableGridLayoutManager : MvxGuardedGridLayoutManager
    {
        public NonScrollableGridLayoutManager(Context context, int spanCount) : base(context, spanCount)
        {
        }

        /// <summary>
        /// Xamarin uses this constructor when wrapping an existing Java instance of the class.
        /// </summary>
        protected NonScrollableGridLayoutManager(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Returning false on both axes makes the RecyclerView ignore scroll gestures, so any
        /// scrolling has to come from an enclosing container.
        /// </summary>
        public override bool CanScrollVertically()
        {
            return false;
        }

        public override bool CanScrollHorizontally()
        {
            return false;
        }
    }
}

/*
 * A RecyclerView smooth scroller that uses SnapToAny on both axes, so the target stops at the
 * start or end edge depending on where it sits relative to the parent, rather than at one fixed
 * edge.
 */
using Android.Content;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
    public class SmoothScroller : LinearSmoothScroller
    {
        protected SmoothScroller(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SmoothScroller(Context context) : base(context)
        {
        }

        protected override int VerticalSnapPreference => SnapToAny;
        protected override int HorizontalSnapPreference => SnapToAny;
    }
}

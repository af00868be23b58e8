/*
 * A recycler view whose Visibility setter never applies Gone, because every value passes through
 * SetHidden. The list therefore keeps its layout space while hidden, and reading Visibility back
 * after setting Gone returns Invisible.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using MvvmCross.DroidX.RecyclerView;
using System;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Skia.Helper;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
    public class FadeInOutCollectionView : MvxRecyclerView
    {
        /// <summary>
        /// The handle constructor lets the Xamarin runtime wrap an existing Java instance; the
        /// others mirror the base constructors used for inflation and adapter setup.
        /// </summary>
        public FadeInOutCollectionView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FadeInOutCollectionView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public FadeInOutCollectionView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public FadeInOutCollectionView(Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter) : base(context, attrs, defStyle, adapter) { }

        public override Android.Views.ViewStates Visibility
        {
            get
            {
                return base.Visibility;
            }
            set
            {
                // Writes go only through SetHidden, while the getter reports the base value
                // unchanged.
                SetHidden(value);
            }
        }

        /// <summary>
        /// Only Visible shows the list; every other state, Gone included, becomes Invisible.
        /// </summary>
        private void SetHidden(Android.Views.ViewStates visibility)
        {
            base.Visibility = visibility == Android.Views.ViewStates.Visible ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;
        }
    }
}

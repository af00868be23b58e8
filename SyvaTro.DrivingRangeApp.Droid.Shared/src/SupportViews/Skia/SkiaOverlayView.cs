/*
 * Hosts overlay views in a FrameLayout above a SkiaScrollView and relays the scroll view's
 * geometry to an OverlayViewsSource. It subscribes to the scroll view's scroll, layout,
 * initialization and content-change events, and each of them copies the content size and offsets
 * into integer fields and pushes them to the source. Its own size changes push the last known
 * values too. The debug flag shows or hides debug targets, and Dispose removes the same handlers
 * with the same API-level choice before disposing the source.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia
{
    public class SkiaOverlayView
        : FrameLayout
    {
        private bool _isDisposed;

        [System.WeakAttribute]
        private SkiaScrollView _skiaScrollView;

        public FrameLayout OverlayView { get; set; }
        public OverlayViewsSource OverlayViewsSource { get; set; }

        public SkiaOverlayView(Context context, SkiaScrollView skiaScrollView, string debugName,
            SkiaScrollViewImageOrientation imageOrientation = SkiaScrollViewImageOrientation.Normal)
        : base(context)
        {
            _skiaScrollView = skiaScrollView;
            // A full-size inner frame is added as the first child; OverlayViewsSource adds its
            // views to this layout itself, not to the inner frame.
            OverlayView = new FrameLayout(context)
            {
                LayoutParameters = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            AddView(OverlayView);


            // Before API 23 the scroll listener is attached through ViewTreeObserver; other versions
            // use the view's own ScrollChange event. Dispose must make the same choice when it
            // unsubscribes.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                _skiaScrollView.ViewTreeObserver.ScrollChanged += ScrollViewChanged;
            }
            else
            {
                _skiaScrollView.ScrollChange += ScrollViewChanged;
            }

            _skiaScrollView.LayoutChange += ScrollViewChanged;
            _skiaScrollView.OnInitialized += ScrollViewChanged;
            _skiaScrollView.OnScrollViewContentChanged += ScrollViewChanged;
            _skiaScrollView.OnDebugChanged += DebugChanged;


            // Created last, with this view as its container.
            OverlayViewsSource = new OverlayViewsSource(context, this, debugName, imageOrientation);
        }

        /// <summary>
        /// Runtime constructor; it attaches no handlers and creates no source.
        /// </summary>
        protected SkiaOverlayView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Pushes the cached geometry, which stays zero until a scroll view event has arrived.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateViewDimensionsForSource();
        }

        /// <summary>
        /// Cached scroll view geometry, truncated to whole pixels.
        /// </summary>
        private int _scrollViewContentWidth;
        private int _scrollViewContentHeight;
        private int _offsetLeft;
        private int _offsetTop;

        private void ScrollViewChanged(object sender, EventArgs e)
        {
            // The sender may not be the scroll view (before API 23 it comes from the
            // ViewTreeObserver), so the stored reference is the fallback.
            var scrollView = sender as SkiaScrollView ?? _skiaScrollView;
            if (scrollView == null) return;

            _scrollViewContentWidth = (int)scrollView.ContentWidth;
            _scrollViewContentHeight = (int)scrollView.ContentHeight;
            _offsetTop = (int)scrollView.OffsetTop;
            _offsetLeft = (int)scrollView.OffsetLeft;

            UpdateViewDimensionsForSource();
        }

        private void UpdateViewDimensionsForSource()
        {
            OverlayViewsSource.UpdateScrollView(_scrollViewContentWidth, _scrollViewContentHeight, _offsetLeft, _offsetTop);

        }

        /// <summary>
        /// Only stores the orientation on the source; no repositioning is triggered here.
        /// </summary>
        public void UpdateRotation(SkiaScrollViewImageOrientation imageOrientation = SkiaScrollViewImageOrientation.Normal)
        {
            OverlayViewsSource.CurrentImageOrientation = imageOrientation;
        }

        private void DebugChanged(object sender, bool isDebug)
        {
            // Debug on shows the debug targets, and debug off hides them.
            OverlayViewsSource.UpdateOverlayDebugTargetsHidden(!isDebug);
        }

        /// <summary>
        /// Handlers are removed before the source is disposed; running a second time does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed) return;

            if (disposing)
            {
                if (_skiaScrollView != null)
                {
                    if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                    {
                        _skiaScrollView.ViewTreeObserver.ScrollChanged -= ScrollViewChanged;
                    }
                    else
                    {
                        _skiaScrollView.ScrollChange -= ScrollViewChanged;
                    }

                    _skiaScrollView.LayoutChange -= ScrollViewChanged;
                    _skiaScrollView.OnInitialized -= ScrollViewChanged;
                    _skiaScrollView.OnScrollViewContentChanged -= ScrollViewChanged;
                    _skiaScrollView.OnDebugChanged -= DebugChanged;

                    _skiaScrollView = null;
                }

                OverlayViewsSource?.Dispose();
                OverlayViewsSource = null;
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }
    }
}

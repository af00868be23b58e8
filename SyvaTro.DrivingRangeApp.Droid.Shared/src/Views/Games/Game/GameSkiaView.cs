/*
 * Stacks a Skia scroll view and a Skia overlay view in one frame layout, with both filling it. The
 * overlay is added last, so it draws on top. The caller supplies both children, they are exposed
 * through read-only properties, and this view removes and disposes them when it is disposed.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Game
{
	public sealed class GameSkiaView : FrameLayout
    {
        #region Private members

        [Weak]
        SkiaScrollView _skiaScrollView;
        [Weak]
        SkiaOverlayView _skiaOverlayView;
        /// <summary>
        /// Guards Dispose so the children are removed and disposed only once.
        /// </summary>
        bool _isDisposed;

        #endregion

        #region Public properties

        public SkiaScrollView SkiaScrollView
        {
            get => _skiaScrollView;
        }

        public SkiaOverlayView SkiaOverlayView
        {
            get => _skiaOverlayView;
        }

        #endregion

        #region Ctor

        public GameSkiaView(Context context, SkiaScrollView skiaScrollView, SkiaOverlayView skiaOverlayView) : base(context)
        {
            _skiaScrollView = skiaScrollView;
            _skiaOverlayView = skiaOverlayView;

            // Both children get MatchParent in both directions, so the overlay covers exactly the
            // area of the scroll view.
            _skiaScrollView.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            _skiaOverlayView.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

            AddView(_skiaScrollView);
            AddView(_skiaOverlayView);
        }

        #endregion

        #region Inherited methods

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // Children are handled only on explicit disposal; on the finalizer path (disposing
            // false), only the flag is set before the base call.
            if (disposing)
            {
                if (_skiaOverlayView != null)
                {
                    // Each child is detached from this layout before it is disposed. The overlay
                    // goes first, the reverse of the order in which they were added.
                    RemoveView(_skiaOverlayView);
                    _skiaOverlayView.Dispose();
                }
                _skiaOverlayView = null;

                if (_skiaScrollView != null)
                {
                    RemoveView(_skiaScrollView);
                    _skiaScrollView.Dispose();
                }
                _skiaScrollView = null;
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }

        #endregion
    }
}

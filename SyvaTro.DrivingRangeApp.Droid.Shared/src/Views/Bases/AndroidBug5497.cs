using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases
{
    /// <summary>
    /// Resizes the root view to the visible window height whenever a layout pass shows it has
    /// changed, e.g. when the keyboard opens or closes.
    /// </summary>
    public class AndroidBug5497 : IDisposable
    {
        readonly ViewGroup _rootView;
        readonly LinearLayout.LayoutParams _frameLayoutParams;
        int _usableHeightPrevious;

        public bool Enabled { get; set; } = true;

        public AndroidBug5497(ViewGroup rootView)
        {
            _rootView = rootView;
            _rootView.ViewTreeObserver.GlobalLayout += PossiblyResizeChildOfContent;
            // The root view's layout parameters must be LinearLayout.LayoutParams or this cast
            // throws.
            _frameLayoutParams = (LinearLayout.LayoutParams)_rootView.LayoutParameters;
        }

        void PossiblyResizeChildOfContent(object sender, System.EventArgs e)
        {
            if (!Enabled)
            {
                return;
            }

            int usableHeightNow = ComputeUsableHeight();
            // Only acts when the height changes, which stops the layout request from retriggering
            // itself endlessly.
            if (usableHeightNow != _usableHeightPrevious)
            {
                // rootView comes down when keyboard when we setContentView, use the rootView instead of View.
                int usableHeightSansKeyboard = _rootView.Height;
                int heightDifference = usableHeightSansKeyboard - usableHeightNow;

                // This works out to usableHeightNow: with a root of 1800 px and 1000 px visible,
                // the difference is 800 and the height becomes 1000.
                _frameLayoutParams.Height = usableHeightSansKeyboard - heightDifference;
                _rootView.RequestLayout();
                _usableHeightPrevious = usableHeightNow;
            }
        }

        int ComputeUsableHeight()
        {
            var frame = new Rect();
            _rootView.GetWindowVisibleDisplayFrame(frame);
            // The visible frame excludes the area covered by the keyboard and the system bars.
            return frame.Bottom - frame.Top; // Return the true available height.
        }

        bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Only the layout listener is detached; the root view itself is not disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    if (_rootView != null)
                    {
                        _rootView.ViewTreeObserver.GlobalLayout -= PossiblyResizeChildOfContent;
                    }
                }

                disposedValue = true;
            }
        }

        ~AndroidBug5497()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

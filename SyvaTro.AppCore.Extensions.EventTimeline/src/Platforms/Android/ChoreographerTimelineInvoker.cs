/*
 * Raises Invoked once per display frame by registering a one-shot Choreographer frame callback and
 * reposting it from inside each callback while IsRunning is true. Start creates the callback
 * object and takes Choreographer.Instance on first use. Stop clears the flag and removes any
 * pending callback, so the loop ends after at most the frame in progress. Choreographer.Instance
 * returns the instance for the calling thread, which must have a Looper.
 */
using System;
using Android.Views;
using SyvaTro.AppCore.Extensions.EventTimeline.Invokers;

namespace SyvaTro.AppCore.Extensions.EventTimeline.Platforms.Android
{
    public class ChoreographerTimelineInvoker : ITimelineInvoker
    {
        private readonly object _lock = new object();

        /// <summary>Event invoked with every graphic frame.</summary>
        public event EventHandler Invoked;

        /// <summary>
        /// Gets the underlying <see cref="Choreographer" />.
        /// </summary>
        /// <value>The underlying <see cref="Choreographer" />.</value>
        private Choreographer _choreographer;

        private CallbackInvoker _invoker;

        /// <summary>
        /// Gets a value indicating whether this <see cref="ITimelineInvoker" /> is running.
        /// </summary>
        /// <value><c>true</c> if this instance is running; otherwise, <c>false</c>.</value>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Starts the invoker.
        /// </summary>
        public void Start()
        {
            lock (_lock)
            {
                if (_choreographer == null)
                {
                    _invoker = new CallbackInvoker();

                    // attach
                    _invoker.Frame += OnRenderLoop;
                    _choreographer = Choreographer.Instance;

                    IsRunning = false;
                }

                if (IsRunning)
                    return;

                // Set before posting, so the first frame's handler reposts itself.
                IsRunning = true;

                // start
                _choreographer.RemoveFrameCallback(_invoker);
                // The removal just above keeps a restart from leaving two registrations of the
                // same callback.
                _choreographer.PostFrameCallback(_invoker);
            }
        }

        /// <summary>
        /// Stops the invoker.
        /// </summary>
        public void Stop()
        {
            // A Stop before the first Start returns here, so the still-null choreographer is never
            // touched.
            if (!IsRunning)
                return;

            // Cleared before taking the lock, so a frame handler that is already running sees it
            // and does not repost.
            IsRunning = false;

            lock (_lock)
            {
                try
                {
                    // stop
                    _choreographer.RemoveFrameCallback(_invoker);
                }
                catch (Exception)
                {
                }
            }
        }

        private void OnRenderLoop (object sender, EventArgs args)
        {
            lock (_lock)
            {
                // A handler that calls Stop clears IsRunning, so the repost below is skipped.
                Invoked?.Invoke (this, EventArgs.Empty);

                try
                {
                    _choreographer.RemoveFrameCallback (_invoker);
                }
                catch (Exception)
                {
                }

                try
                {
                    // loop
                    if (IsRunning)
                        _choreographer.PostFrameCallback (_invoker);
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Java peer that forwards each Choreographer frame to the managed Frame event; the IntPtr and
    /// JniHandleOwnership constructor is the one the Android runtime uses to wrap an existing Java
    /// instance.
    /// </summary>
    internal class CallbackInvoker : Java.Lang.Object, Choreographer.IFrameCallback
    {
        public CallbackInvoker()
        {
        }

        public CallbackInvoker(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        public event EventHandler Frame;

        /// <summary>
        /// The frame timestamp is dropped; listeners read their own clock, as the lane does with
        /// DateTime.Now.
        /// </summary>
        public void DoFrame(long frameTimeNanos)
        {
            Frame?.Invoke(this, EventArgs.Empty);
        }
    }
}

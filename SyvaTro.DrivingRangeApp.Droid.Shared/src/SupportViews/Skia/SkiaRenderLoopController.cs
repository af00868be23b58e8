/*
 * Drives Skia renderings from Android's Choreographer through a single process-wide instance.
 * Renderings register with a draw callback. On each frame the controller, under a lock, updates
 * and raises the frame rate and draws the first visible rendering that needs display. It then
 * pauses when nothing more needs display, or posts itself for the next frame. A paused loop posts
 * nothing, so Start must be called again to resume; the invoker class bridges the Java frame
 * callback to a .NET event carrying both timestamps.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Microsoft.Extensions.Logging;
using MvvmCross;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Helper;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia
{
    public class SkiaRenderLoopController
    {
        /// <summary>
        /// While this is false, _debugStatistics stays null and every diagnostic call is skipped.
        /// </summary>
        private readonly bool _enableDebugMessages = false;

        /// <summary>
        /// Maximum number of frames per second
        /// </summary>
        public const int FRAMES_PER_SECOND = 50;
        /// <summary>
        /// Created on first access of Instance.
        /// </summary>
        private static SkiaRenderLoopController _instance;
        private readonly ILogger<SkiaRenderLoopController> _logger;
        private readonly ISystemInfoService _systemInfo;
        private UpdateLoopDiagnostics _debugStatistics { get; }
        public bool IsPaused { get; private set; } = true;

        private SkiaRenderLoopControllerCallbackInvoker _invoker;
        private Choreographer _choreographer;
        private readonly FpsUtility _fpsUtility = new FpsUtility();

        /// <summary>
        /// Maps each rendering to its draw callback; the loop ignores the callback's return value.
        /// </summary>
        private readonly Dictionary<ISkiaRendering, System.Func<bool>> _renderings =
            new Dictionary<ISkiaRendering, System.Func<bool>>();

        private readonly object _lock = new object();

        public static SkiaRenderLoopController Instance => _instance ??= new SkiaRenderLoopController();

        public System.EventHandler<int> OnFPSChanged;

        private SkiaRenderLoopController()
        {
            _logger = Mvx.IoCProvider.Resolve<ILogger<SkiaRenderLoopController>>();
            _systemInfo = Mvx.IoCProvider.Resolve<ISystemInfoService>();

            if (_enableDebugMessages)
            {
                _debugStatistics = new UpdateLoopDiagnostics(_logger)
                {
                    DeviceRefreshRateInMs = _systemInfo.DeviceRefreshRateInMs
                };
            }
        }

        /// <summary>
        /// At most one rendering is drawn per frame, in dictionary enumeration order. Any other
        /// rendering still needing display keeps CanPause false, so it is drawn on a later frame:
        /// with A and C both needing display, A is drawn this frame and C on the next if A's
        /// callback cleared its flag.
        /// </summary>
        private void OnRenderLoop(object sender, TimeStats frameTimes)
        {
            lock (_lock)
            {
                if (_enableDebugMessages)
                {
                    _debugStatistics?.UpdateFrameTimes(frameTimes);
                }

                var fps = _fpsUtility.CalculateFrameRate();
                OnFPSChanged?.Invoke(_fpsUtility, fps);

                if (_renderings == null) return;
                var drawCommandWasNeeded = true;

                foreach (var (rendering, onRenderLoopAction) in _renderings)
                {
                    if (drawCommandWasNeeded && rendering.NeedsDisplay && rendering.IsVisible)
                    {
                        onRenderLoopAction();
                        if (_enableDebugMessages)
                        {
                            _debugStatistics?.Update(rendering.DebugName, drawCommandWasNeeded);
                        }
                        drawCommandWasNeeded = false;
                    }
                }

                if (CanPause)
                {
                    Pause();
                }
                else
                {
                    // Removing first keeps the invoker from being posted twice.
                    _choreographer.RemoveFrameCallback(_invoker);
                    _choreographer.PostFrameCallback(_invoker);
                }
            }
        }

        /// <summary>
        /// Dictionary Add throws if the rendering is already registered; registering does not start
        /// the loop.
        /// </summary>
        public void AddRendering(ISkiaRendering rendering, System.Func<bool> onRenderLoop)
        {
            _renderings.Add(rendering, onRenderLoop);

            if (_enableDebugMessages)
            {
                _debugStatistics?.Add(rendering);
            }
        }

        /// <summary>
        /// Null is ignored, and so is a rendering that is not registered.
        /// </summary>
        public void RemoveRendering(ISkiaRendering rendering)
        {
            if (rendering == null) return;

            _renderings.Remove(rendering);

            if (_enableDebugMessages)
            {
                _debugStatistics?.Remove(rendering);
            }
        }

        /// <summary>
        /// The first call creates the invoker and takes the Choreographer of the calling thread.
        /// Later calls only resume a paused loop.
        /// </summary>
        public void Start()
        {
            lock (_lock)
            {
                if (_choreographer == null)
                {
                    _invoker = new SkiaRenderLoopControllerCallbackInvoker();
                    _invoker.Frame += OnRenderLoop;
                    _choreographer = Choreographer.Instance;

                    IsPaused = true;
                }

                if (IsPaused)
                {
                    IsPaused = false;
                    _choreographer.RemoveFrameCallback(_invoker);
                    _choreographer.PostFrameCallback(_invoker);
                }
            }
        }

        /// <summary>
        /// Also reached from OnRenderLoop while it holds the lock; Monitor locks are re-entrant on
        /// the same thread. If RemoveFrameCallback throws, the error is logged and reported with
        /// the visible-rendering count, IsPaused stays true and the zero frame rate is not raised.
        /// </summary>
        private void Pause()
        {
            lock (_lock)
            {
                if (!IsPaused && CanPause)
                {
                    IsPaused = true;
                    try
                    {
                        _choreographer.RemoveFrameCallback(_invoker);
                    }
                    catch (System.Exception ex)
                    {
                        _logger.LogError(ex, "RemoveFrameCallback(this) failed");
                        try
                        {
                            var currentVisibleRenderings = _renderings?.Where(x => x.Key.IsVisible)?.ToList()?.Count;
                            Mvx.IoCProvider.Resolve<IErrorHandlingService>().TrackHandledException(new System.Exception($"SkiaRenderLoopController - RemoveFrameCallback failed", ex), new Dictionary<string, string>()
                            {
                                { "Current visible renderings count", $"{currentVisibleRenderings}" },
                            });
                        }
                        catch (System.Exception trackingException)
                        {
                            _logger.LogError(trackingException, "Tracking a handled exception failed");
                        }
                        return;
                    }

                    // A paused loop reports 0 frames per second.
                    OnFPSChanged?.Invoke(_fpsUtility, 0);

                    if (_enableDebugMessages)
                    {
                        _debugStatistics?.OnPause();
                    }
                }
            }
        }

        /// <summary>
        /// True when no rendering is both visible and needing display, including when none are
        /// registered.
        /// </summary>
        private bool CanPause
        {
            get
            {
                bool result = true;
                foreach (var pair in _renderings)
                {
                    if (pair.Key.NeedsDisplay && pair.Key.IsVisible)
                    {
                        result = false;
                    }
                }

                return result;
            }
        }
    }

    /// <summary>
    /// Java frame callback that forwards each frame time together with the previous one.
    /// </summary>
    public class SkiaRenderLoopControllerCallbackInvoker : Java.Lang.Object, Android.Views.Choreographer.IFrameCallback
    {
        private long lastFrameNs;

        public System.EventHandler<TimeStats> Frame;

        public SkiaRenderLoopControllerCallbackInvoker()
        {
        }

        public SkiaRenderLoopControllerCallbackInvoker(System.IntPtr javaReference,
            Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// FrameTimeNanosLast is 0 on the first frame.
        /// </summary>
        public void DoFrame(long frameTimeNanos)
        {
            Frame?.Invoke(this, new TimeStats()
            {
                FrameTimeNanos = frameTimeNanos,
                FrameTimeNanosLast = lastFrameNs
            });

            lastFrameNs = frameTimeNanos;
        }
    }
}

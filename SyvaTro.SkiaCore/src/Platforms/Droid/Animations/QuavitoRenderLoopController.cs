/*
 * Drives per-frame callbacks for registered renderings from Android's Choreographer. Start creates
 * the frame-callback invoker on first use and posts it. Each frame, OnRenderLoop measures the
 * frame rate, raises OnFPSChanged, and runs the callbacks of every rendering that is both visible
 * and needing an update. It then either pauses, when no rendering needs drawing, or re-posts
 * itself for the next frame. Renderings sit in an immutable dictionary that is replaced on each
 * add or remove. The shared lock serializes start, pause and frame handling.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Android.Runtime;
using Android.Views;
using SyvaTro.SkiaCore.Helper;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.SkiaCore.Platforms.Droid.Animations;

public class QuavitoRenderLoopController
{
    /// <summary>
    /// Raised each frame with the measured rate, and with 0 when the loop pauses; the sender is the
    /// FpsUtility instance.
    /// </summary>
    public EventHandler<int> OnFPSChanged;
    /// <summary>
    /// Starts true so that the first Start call posts the frame callback.
    /// </summary>
    public bool IsPaused { get; private set; } = true;
    private readonly bool _enableDebugMessages;
    public const int FRAMES_PER_SECOND = 50;
    private readonly FpsUtility _fpsUtility = new FpsUtility();
    private static QuavitoRenderLoopController _instance = null;
    private Choreographer _choreographer;
    
    /// <summary>
    /// Lazily created single instance shared by every view that registers a rendering.
    /// </summary>
    public static QuavitoRenderLoopController Instance => _instance ??= new QuavitoRenderLoopController();

    /// <summary>
    /// Java-side Choreographer callback; its Frame event is wired to OnRenderLoop once, on the
    /// first Start.
    /// </summary>
    private SkiaRenderLoopControllerCallbackInvoker _invoker;

    void OnRenderLoop(object sender, EventArgs args)
    {
        lock (_lock)
        {
            // Null until Start has run, so a frame arriving before that does nothing.
            if (_choreographer == null)
            {
                return;
            }
            else
            {
                var frames = _fpsUtility.CalculateFrameRate();
                OnFPSChanged?.Invoke(_fpsUtility, frames);
            }
            
            if (_renderings == null) return;

            // Enumerates the dictionary instance held at this moment, so an add or remove during
            // the pass only takes effect on the next frame.
            foreach (var (rendering,onRenderLoopCallbacks) in _renderings)
            {
                if (rendering.NeedsUpdate && rendering.IsVisible)
                {
                    
                    foreach (var onRenderLoop in onRenderLoopCallbacks)
                    {
                        
                        onRenderLoop.Invoke();
                        
                    }
                }
            }
            
            // When no rendering is both visible and needing an update, posting stops here; a later
            // Start resumes the loop.
            if (CanPause)
            {
                Pause();
                return;
            }
        
            // A posted frame callback runs only once, so the invoker is posted again every frame;
            // removing it first keeps it from being queued twice.
            _choreographer.RemoveFrameCallback(_invoker);
            _choreographer.PostFrameCallback(_invoker);
        }
    }
   

    /// <summary>
    /// Each key maps to a callback array; AddRendering always stores a single-element array.
    /// </summary>
    ImmutableDictionary<IRenderLoopChild, Func<bool>[]> _renderings = ImmutableDictionary<IRenderLoopChild, Func<bool>[]>.Empty;

    public void AddRendering(IRenderLoopChild rendering, Func<bool> onRenderLoop)
    {
        // A second add for the same rendering is ignored, so its first callback stays.
        if (_renderings.ContainsKey(rendering))
        {
           return;
        }

        _renderings = _renderings.Add(rendering, new[] { onRenderLoop });
    }

    public void RemoveRendering(IRenderLoopChild rendering)
    {
        if (_renderings.ContainsKey(rendering) == false)
        {
            return;
        }

        _renderings = _renderings.Remove(rendering);
    }

    /// <summary>
    /// The Monitor lock is reentrant, so Pause can take it again while OnRenderLoop already holds
    /// it.
    /// </summary>
    readonly object _lock = new object();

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
            
            // Only a paused loop is posted, so calling Start while it runs adds no second
            // callback.
            if (IsPaused)
            {
                IsPaused = false;
                _choreographer?.RemoveFrameCallback(_invoker);
                _choreographer?.PostFrameCallback(_invoker);
            }
        }
    }

    void Pause()
    {
        lock (_lock)
        {
            // Rechecks CanPause under the lock before stopping.
            if (IsPaused == false && CanPause)
            {
                IsPaused = true;
                try
                {
                    // Any exception from the removal is caught, so the 0 FPS notification below
                    // still fires.
                    _choreographer?.RemoveFrameCallback(_invoker);
                }
                catch (Exception)
                {
                    
                }

                OnFPSChanged?.Invoke(_fpsUtility, 0);
            }
        }
    }

    /// <summary>
    /// True for an empty dictionary too, so a loop with no renderings pauses after its first frame.
    /// </summary>
    bool CanPause => _renderings.All(x => x.Key.IsVisible == false || x.Key.NeedsUpdate == false);
}

/// <summary>
/// Bridges Choreographer.IFrameCallback to a .NET event; the Java.Lang.Object base lets Android
/// hold the callback.
/// </summary>
public class SkiaRenderLoopControllerCallbackInvoker : Java.Lang.Object, Choreographer.IFrameCallback
{
    public EventHandler Frame;

    public SkiaRenderLoopControllerCallbackInvoker()
    {
    }

    /// <summary>
    /// Constructor used by the Xamarin.Android runtime when it wraps an existing Java instance.
    /// </summary>
    public SkiaRenderLoopControllerCallbackInvoker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    /// <summary>
    /// The frame time is not passed on; handlers get EventArgs.Empty.
    /// </summary>
    public void DoFrame(long frameTimeNanos)
    {
        Frame?.Invoke(this, EventArgs.Empty);
    }
}

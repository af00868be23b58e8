/*
 * Hosts a GL texture view inside an Android FrameLayout and fills it with frames from an
 * ISkiaRendering. Setting SkiaRendering registers the view once with the shared render loop. Each
 * loop tick posts a render request to the UI thread, and the texture view's PaintSurface event
 * then draws the rendering. OnResume and OnPause set visibility and attach or detach the paint
 * handler and the rendering's start/stop event. That event restarts a paused loop through a posted
 * Start. Dispose removes the rendering from the loop and tears down the canvas.
 */
using Android.Content;
using Android.Media;
using Android.Opengl;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using SkiaAndroid = SkiaSharp.Views.Android;
using SyvaTro.SkiaCore.Interfaces;
using SyvaTro.SkiaCore.Platforms.Droid.Animations;

namespace SyvaTro.SkiaCore.Platforms.Droid.SkiaViewBases;

/// <summary>
/// GL texture view set up for OpenGL ES 2 that redraws only when asked.
/// </summary>
public class TscSkGlTextureView : SkiaAndroid.SKGLTextureView
{
    public TscSkGlTextureView(Context context) : base(context)
    {
        Initialize();
    }

    private void Initialize()
    {
        SetEGLContextClientVersion(2);

        // ES2 surface:
        SetEGLConfigChooser(8, 8, 8, 8, 0, 8);
        // TscSkiaView sets this back to false right after creating the view.
        SetOpaque(true);

        // Manual rendering: the view will only call OnPaintSurface when you ask
        RenderMode = Rendermode.WhenDirty;
    }
}

/// <summary>
/// Gives the class a fixed Java name, so layouts can refer to it.
/// </summary>
[Register("syvatro.skiacore.platforms.android.skiaviewbases.TscSkiaView")]
public class TscSkiaView : global::Android.Widget.FrameLayout
{
    public bool WriteDebug { get; set; }
    public TscSkGlTextureView SkiaCanvas { get; set; }

    ISkiaRendering _skiaRendering;
    public ISkiaRendering SkiaRendering
    {
        get => _skiaRendering;
        set
        {
            _skiaRendering = value;

            // Only the first assignment invalidates the cache and registers with the loop; later
            // assignments just replace the field.
            if (!_didAdd)
            {
                SkiaRendering.InvalidateCache();
                QuavitoRenderLoopController.Instance.AddRendering(SkiaRendering, OnRenderLoop);
                _didAdd = true;
            }
        }
    }
     
    bool _didAdd;

    /// <summary>
    /// Runs from the Choreographer frame; Post queues RequestRender on the view's UI thread.
    /// </summary>
    bool OnRenderLoop()
    {
        Post(() =>
        {
            SkiaCanvas?.RequestRender();
        });
        return true;
    }
    public bool IsVisible { get; protected set; }

    public TscSkiaView(Context context) : this(context,null)
    {
        
    }

    public TscSkiaView(Context context, IAttributeSet attrs) : this(context, attrs,0)
    {
    }

    /// <summary>
    /// Both shorter constructors chain here, so Init runs once per instance.
    /// </summary>
    public TscSkiaView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
    {
       
        Init();
    }

    void Init()
    {
        
        SkiaCanvas = new TscSkGlTextureView(Context)
        {
            Id = View.GenerateViewId(),
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
        };
        AddView(SkiaCanvas);
        // Overrides the SetOpaque(true) done in TscSkGlTextureView.Initialize.
        SkiaCanvas.SetOpaque(false);
    }

    /// <summary>
    /// Only subscribed between OnResume and OnPause, so drawing happens only while the view is
    /// resumed.
    /// </summary>
    private void OnPaintSurface(object sender, SkiaAndroid.SKPaintGLSurfaceEventArgs e)
    {
        // We render the frame via SkiaRendering.Draw.
        SkiaRendering.Draw(e.Surface.Canvas);
    }


    /// <summary>
    /// The host must call this; pair each call with OnPause, since every call adds the handlers
    /// again.
    /// </summary>
    public virtual void OnResume()
    {
        IsVisible = true;
        
        if (SkiaRendering != null)
        {
            SkiaRendering.RequestStartOrStopDrawLoop += OnRenderingNeedsDisplay;
            SkiaRendering.IsVisible = true;
        }
        
        SkiaCanvas.PaintSurface += OnPaintSurface;
    }

    /// <summary>
    /// Clears visibility on the rendering, which lets the loop's CanPause become true, and stops
    /// painting.
    /// </summary>
    public virtual void OnPause()
    {
        IsVisible = false;
        
        if (SkiaRendering != null)
        {
            SkiaRendering.IsVisible = false;
            SkiaRendering.RequestStartOrStopDrawLoop -= OnRenderingNeedsDisplay;
        }
        
        SkiaCanvas.PaintSurface -= OnPaintSurface;
    }
    



    public virtual void UpdateRotation(global::Android.Media.Orientation imageOrientation = global::Android.Media.Orientation.Normal)
    {
        
    }

    /// <summary>
    /// The bool is ignored; any request while visible starts the loop if it is paused.
    /// </summary>
    public void OnRenderingNeedsDisplay(object sender, bool e)
    {
        if (!IsVisible) return;
        
        RunUpdateLoop();
    }

    bool _isDisposing;

    protected override void Dispose(bool disposing)
    {
        // Stored so render-loop starts already posted to the UI queue can skip running after
        // disposal.
        _isDisposing = disposing;
       
        if (disposing)
        {
            // Only a view with a rendering set has anything to remove from the shared loop.
            if (SkiaRendering != null)
            {
                // Removes this rendering's callbacks so the loop stops posting renders to a
                // disposed view.
                QuavitoRenderLoopController.Instance.RemoveRendering(SkiaRendering);
                SkiaRendering.RequestStartOrStopDrawLoop -= OnRenderingNeedsDisplay;
            }
            if (SkiaCanvas != null)
            {
                SkiaCanvas.PaintSurface -= OnPaintSurface;
                SkiaCanvas.Dispose();
                SkiaCanvas = null;
            }
        }
        base.Dispose(disposing);
        
    }

    void RunUpdateLoop()
    {
        // The paused check runs later on the UI thread, when the posted action executes.
        Post(() =>
        {
            if (_isDisposing) return;
            if (QuavitoRenderLoopController.Instance.IsPaused)
            {
                StartUpdateLoop();
            }
        });
    }

    void StartUpdateLoop()
    {
        QuavitoRenderLoopController.Instance.Start();
    }
}

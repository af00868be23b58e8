/*
 * Hosts an OpenGL-backed SkiaSharp texture view inside an Android FrameLayout and draws an
 * MvvmCross-bound renderer through a scroll/zoom scene. Bound properties from the view model pass
 * through setters that re-run layout: zoom, then alignment, then rotation. The scene and its
 * gesture responder are built lazily on the first paint, once a canvas size exists. Touches are
 * converted to canvas pixels and go to both the gesture recognizer and the renderer. A shared
 * render-loop controller calls back into this view, which posts RequestRender so frames are drawn
 * only on demand.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Opengl;
using Android.Util;
using Android.Views;
using Android.Widget;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using SkiaScene.TouchManipulation;
using SkiaSharp;
using SkiaSharp.Views.Android;
using Java.Interop;
using TouchTracking;
using TouchTracking.Droid;
using SyvaTro.AppCore.ViewModels;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.SkiaCore.Interfaces;
using SyvaTro.SkiaCore.Platforms.Droid.Animations;
using SyvaTro.SkiaCore.SkiaViewBasesShared;
using Android.Runtime;

namespace SyvaTro.AppCore.Platforms.Android.SkiaRenderViews
{
    /// <summary>
    /// Registers the class under this Java name so layout XML and the Android runtime can refer to
    /// it.
    /// </summary>
    [Register("syvatro.appcore.platforms.android.skiarenderviews.QuavitoSkiaRenderView")]
    public class QuavitoSkiaRenderView : FrameLayout, IMvxBindingContextOwner
    {
        private ILogger _logger;

        public ILogger Logger
        {
            // Resolves the logger from the IoC container the first time it is read; when none is
            // registered it stays null and resolution is retried on the next read.
            get => _logger ??= Mvx.IoCProvider.TryResolve<ILogger<QuavitoSkiaRenderView>>(out var logger) ? logger : null;
            set => _logger = value;
        }

        private bool _enableScrolling;
        private bool _disableValidateBoundaries;
        private SKGLTextureView _canvasView;
        private QuavitoSkiaScrollViewScene _scene;
        private TouchGestureRecognizer _touchGestureRecognizer;
        private QuavitoSkiaRenderViewGestureResponder _sceneGestureResponder;
        private ISkiaSceneBaseRenderer _renderer;
        private SyvaTro.AppCore.Models.Scenes.IView _view;
        private QuavitoTouchHandler _touchHandler;
        private QuavitoViewZoom _viewZoom;
        private QuavitoViewAlignment _viewAlignment;
        private QuavitoViewRotation _viewRotation;
        private bool _enableZooming;
        /// <summary>
        /// False means the next paint must apply the layout once with the current canvas size;
        /// UpdateLayout(true) clears it and OnPaintSurface sets it after applying.
        /// </summary>
        private bool _viewZoomIsSet = false;

        private bool _isDisposed;

        public QuavitoSkiaRenderView(Context context) : this(context, null)
        {
        }

        public QuavitoSkiaRenderView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        /// <summary>
        /// Both zoom limits are copied into the scene only when InitSceneObjects creates it, so
        /// changing them afterwards does not affect an existing scene.
        /// </summary>
        public float MinZoomLevel { get; set; } = 1f;
        public float MaxZoomLevel { get; set; } = 8f;

        public QuavitoSkiaRenderView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object; it skips Initialize, so no canvas
        /// view, touch handler or bindings are created on this path.
        /// </summary>
        public QuavitoSkiaRenderView(IntPtr handle, JniHandleOwnership owner) : base(handle, owner)
        {
        }

        /// <summary>
        /// The finalizer path runs Dispose(false), which only disposes the canvas view.
        /// </summary>
        ~QuavitoSkiaRenderView()
        {
            Dispose(false);
        }

        /// <summary>
        /// Set to true when the view is attached to a window and copied into the renderer's
        /// visibility when a renderer is registered.
        /// </summary>
        public bool IsVisible { get; set; }


        public QuavitoViewZoom ViewZoom
        {
            get => _viewZoom;
            set
            {
                _viewZoom = value;
                UpdateViewZoom();
            }
        }

        public QuavitoViewRotation ViewRotation
        {
            get => _viewRotation;
            set
            {
                _viewRotation = value;
                UpdateViewRotation();
            }
        }

        public ISkiaSceneBaseRenderer Renderer
        {
            get => _renderer;
            set
            {
                // After disposal, assignments are ignored and the old renderer stays in place.
                if (_isDisposed)
                {
                    return;
                }

                if (_renderer != null)
                {
                    // Unregistering must happen before the field is replaced, because
                    // UnregisterRenderer works on the current Renderer.
                    UnregisterRenderer();
                }

                _renderer = value;
                // Dropping the scene makes the next paint build a new scene, recognizer and
                // responder around the new renderer.
                _scene = null;
                if (_renderer == null)
                {
                    return;
                }

                RegisterRenderer();
                RedrawRendering();
            }
        }

        public SyvaTro.AppCore.Models.Scenes.IView View
        {
            get => _view;
            set
            {
                _view = value;
                // A null view only clears the field; layout is not recomputed for it.
                if (_view != null)
                {
                    UpdateLayout();
                }
            }
        }

        public QuavitoViewAlignment ViewAlignment
        {
            get => _viewAlignment;
            set
            {
                _viewAlignment = value;
                UpdateViewAlignment();
            }
        }

        public bool EnableZooming
        {
            get => _enableZooming;
            set
            {
                _enableZooming = value;
                UpdateEnableZoom();
            }
        }

        public bool EnableScrolling
        {
            get => _enableScrolling;
            set
            {
                _enableScrolling = value;
                UpdateEnableScroll();
            }
        }

        public bool DisableValidateBoundaries
        {
            get => _disableValidateBoundaries;
            set
            {
                _disableValidateBoundaries = value;
                // Without a scene the flag is only stored, and InitSceneObjects applies it when
                // the scene is created.
                if (_scene != null)
                {
                    _scene.DisableValidateBoundaries = _disableValidateBoundaries;
                }
            }
        }

        public IMvxBindingContext BindingContext { get; set; }

        [MvxSetToNullAfterBinding]
        public object DataContext
        {
            get => BindingContext?.DataContext;
            set
            {
                // A value assigned before a binding context exists is dropped.
                if (BindingContext != null)
                {
                    BindingContext.DataContext = value;
                }
            }
        }

        public void UpdateLayout(bool invalidateView = true)
        {
            // Layout needs a scene and an image, so calls made before the first paint or before an
            // image is bound do nothing.
            if (_isDisposed || _scene == null || View?.Image == null)
            {
                return;
            }
            
            // Zoom is applied before alignment and alignment before rotation; only the rotation
            // step gets invalidateView, so it alone can trigger a redraw.
            SetZoom(false);
            SetAlignment(false);
            SetRotation(invalidateView);

            if (invalidateView)
            {
                // Reapplies the layout on the next paint, when the canvas size is current.
                _viewZoomIsSet = false;
            }
        }

        public void SetZoom(float scale)
        {
            if (_scene == null)
            {
                return;
            }

            // Clamps to the scene's range; for example, with MinScale 1 and MaxScale 8, a request
            // of 10 zooms to 8 and 0.5 zooms to 1.
            if (scale < _scene.MinScale)
            {
                scale = _scene.MinScale;
            }

            if (scale > _scene.MaxScale)
            {
                scale = _scene.MaxScale;
            }

            // Zooms around the scene's current center, not around a touch point.
            _scene.Zoom(_scene.GetCenter(), scale);
            RedrawRendering();
        }

        public float GetZoom()
        {
            // Returns 0 before a scene exists.
            return _scene?.GetScale() ?? 0;
        }

        private void UpdateViewZoom()
        {
            UpdateLayout();
        }

        private void UpdateViewAlignment()
        {
            UpdateLayout();
        }

        private void UpdateViewRotation()
        {
            UpdateLayout();
        }

        private void UpdateEnableScroll()
        {
            if (_isDisposed)
            {
                return;
            }

            if (_sceneGestureResponder != null)
            {
                _sceneGestureResponder.EnableScrolling = EnableScrolling;
            }
        }

        private void UpdateEnableZoom()
        {
            if (_isDisposed)
            {
                return;
            }
            if (_sceneGestureResponder != null)
            {
                _sceneGestureResponder.EnableZooming = EnableZooming;
            }
        }

        private SKRect GetCurrentCenterRect()
        {
            if (_isDisposed)
            {
                return SKRect.Empty;
            }

            // Uses the renderer's region of interest, and falls back to the full image bounds when
            // that expression is null.
            var rect = Renderer?.RegionOfInterest ?? GetImageRect();
            return rect;
        }

        private SKRect GetImageRect()
        {
            // Image bounds start at the origin; without a view or image the rect is 0 by 0.
            return new SKRect(0, 0, View?.Image?.Width ?? 0, View?.Image?.Height ?? 0);
        }

        private void SetZoom(bool invalidateView)
        {
            if (_isDisposed)
            {
                return;
            }

            // The canvas size is taken as empty when no canvas view exists.
            _scene?.SetViewZoom(this.ViewZoom, this.GetCurrentCenterRect(), _canvasView?.CanvasSize ?? SKSize.Empty, ViewRotation, invalidateView);
        }

        private void SetAlignment(bool invalidateView)
        {
            if (_isDisposed)
            {
                return;
            }

            _scene?.SetViewAlignment(this.ViewAlignment, this.GetImageRect(), _canvasView?.CanvasSize ?? SKSize.Empty, ViewRotation, GetCurrentCenterRect(), invalidateView);
        }

        private void SetRotation(bool invalidateView)
        {
            if (_isDisposed)
            {
                return;
            }

            // Treats the rotation's integer value as degrees and converts it to radians around the
            // scene center; for example, 90 becomes π/2, about 1.5708.
            _scene?.SetViewRotation(_scene.GetCenter(), ((int)this.ViewRotation) * (float)Math.PI / 180.0f, invalidateView);
        }

        protected virtual void UnregisterRenderer()
        {
            if (_isDisposed || Renderer == null)
            {
                return;
            }

            // Marks the renderer hidden, so OnRenderingNeedsDisplay and OnRenderingNeedsLayout
            // ignore it from now on.
            Renderer.IsVisible = false;
            QuavitoRenderLoopController.Instance.RemoveRendering(Renderer);
            if (_canvasView != null)
            {
                _canvasView.PaintSurface -= OnPaintSurface;
            }

            Renderer.RequestStartOrStopDrawLoop -= OnRenderingNeedsDisplay;
            Renderer.RequestLayout -= OnRenderingNeedsLayout;
        }

        protected virtual void RegisterRenderer()
        {
            // A renderer already flagged visible is not registered again, so no loop entry or
            // event handlers are added for it.
            if (_isDisposed || Renderer == null || Renderer.IsVisible)
            {
                return;
            }

            Renderer.IsVisible = IsVisible;
            // Invalidates the renderer's cache so its first frame in this view is drawn fresh.
            Renderer.InvalidateCache();
            QuavitoRenderLoopController.Instance.AddRendering(Renderer, OnRenderLoop);
            if (_canvasView != null)
            {
                _canvasView.PaintSurface += OnPaintSurface;
            }

            Renderer.RequestStartOrStopDrawLoop += OnRenderingNeedsDisplay;
            Renderer.RequestLayout += OnRenderingNeedsLayout;
        }

        private void OnPaintSurface(object sender, SKPaintGLSurfaceEventArgs e)
        {
            if (_isDisposed)
            {
                return;
            }

            // The scene is created here instead of in the renderer setter, so it starts from a
            // surface that has a real canvas size.
            if (_scene == null)
            {
                InitSceneObjects();
            }

            // Scroll limits are recomputed on every frame from the image and the current canvas
            // size.
            _scene?.UpdateScrollBoundaries(View?.Image, _canvasView?.CanvasSize ?? SKSize.Empty, ViewRotation);

            if (!_viewZoomIsSet)
            {
                // Passes false so applying the layout during a paint does not request another
                // redraw.
                UpdateLayout(false);
                _viewZoomIsSet = true;
            }

            try
            {
                var canvas = e.Surface.Canvas;
                _scene?.Render(canvas);
            }
            catch (Exception ex)
            {
                // Render errors are logged and swallowed so one failed frame does not end the
                // paint callback.
                _logger?.LogError(ex, "Exception when trying to render frame.");
            }

        }

        private void InitSceneObjects()
        {
            if (_isDisposed || Renderer == null)
            {
                return;
            }

            // The scene gets RedrawRendering as its callback, so scene changes schedule a new
            // frame.
            _scene = new QuavitoSkiaScrollViewScene(Renderer, RedrawRendering)
            {
                MaxScale = MaxZoomLevel,
                MinScale = MinZoomLevel,
                DisableValidateBoundaries = DisableValidateBoundaries,
            };

            _touchGestureRecognizer = new TouchGestureRecognizer();
            // Binds the recognizer to the scene through a responder that uses uniform scaling and
            // processes at most 100 frames per second.
            _sceneGestureResponder = new QuavitoSkiaRenderViewGestureResponder(RedrawRendering, _scene,
                _touchGestureRecognizer)
            {
                TouchManipulationMode = TouchManipulationMode.IsotropicScale,
                MaxFramesPerSecond = 100
            };
            _sceneGestureResponder.StartResponding();
            // The enable flags are pushed now because their setters ran while the responder was
            // still null.
            UpdateEnableZoom();
            UpdateEnableScroll();
            UpdateSceneCenter();
            UpdateLayout();
        }

        private void RedrawRendering()
        {
            if (Renderer == null)
            {
                return;
            }

            // Flags the renderer as stale before the render loop is woken.
            Renderer.NeedsUpdate = true;
            OnRenderingNeedsDisplay(this, true);
        }

        private void UpdateSceneCenter()
        {
            if (_isDisposed || _scene == null || _canvasView == null)
            {
                return;
            }

            // The center is in canvas pixels; for example, a 1080 by 1920 canvas gives (540, 960).
            _scene.ScreenCenter = new SKPoint(_canvasView.CanvasSize.Width * 0.5f, _canvasView.CanvasSize.Height * 0.5f);
        }

        private void OnRenderingNeedsLayout(object sender, bool e)
        {
            if (Renderer == null || !Renderer.IsVisible)
            {
                return;
            }

            // Layout changes requested by a hidden or missing renderer are ignored.
            UpdateLayout();
        }

        private void OnRenderingNeedsDisplay(object sender, bool e)
        {
            if (_isDisposed)
            {
                return;
            }

            // Don't do anything if the chart is not shown.
            if (Renderer == null || !Renderer.IsVisible)
            {
                return;
            }

            // Posting runs the restart on this view's UI thread, whatever thread raised the event.
            Post(() =>
            {
                // Restart the render loop if it has been paused.
                if (QuavitoRenderLoopController.Instance.IsPaused)
                {
                    QuavitoRenderLoopController.Instance.Start();
                }
            });
        }

        /// <summary>
        /// The loop controller calls this back; it returns false once the view is disposed and true
        /// otherwise.
        /// </summary>
        private bool OnRenderLoop()
        {
            if (_isDisposed)
            {
                return false;
            }
            _canvasView?.Post(() =>
            {
                // Disposal is checked again because the view can be disposed between posting and
                // running.
                if (_isDisposed)
                {
                    return;
                }

                _canvasView?.RequestRender();
            });
            return true;
        }

        private void Initialize()
        {
            if (_isDisposed)
            {
                return;
            }

            this.CreateBindingContext();

            // WhenDirty mode draws the GL surface only when RequestRender is called, which the
            // render loop does.
            _canvasView = new SKGLTextureView(Context)
            {
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                RenderMode = Rendermode.WhenDirty
            };

            // A non-opaque texture view lets content behind this layout show through undrawn
            // areas.
            _canvasView.SetOpaque(false);

            _touchHandler = new QuavitoTouchHandler()
            {
                Capture = true
            };

            _touchHandler.TouchAction += OnTouch;
            _touchHandler.RegisterEvents(_canvasView);
            AddView(_canvasView);

            // Bindings are deferred until a data context is available, because the binding set
            // needs the view model.
            this.DelayBind(InitializeBindings);
        }

        private void OnTouch(object sender, TouchActionEventArgs args)
        {
            if (_isDisposed || _canvasView == null)
            {
                return;
            }

            // Convert the touch point to pixels
            TouchTrackingPoint touchTrackingPoint = args.Location;
            // ToPixels converts the density-independent location into view pixels.
            SKPoint point = new SKPoint(this.Context.ToPixels(touchTrackingPoint.X), this.Context.ToPixels(touchTrackingPoint.Y));
            // Scales view pixels to canvas pixels in case the two differ; for example, a
            // 2160-pixel-wide canvas in a 1080-pixel-wide view maps x = 100 to 200.
            SKPoint canvasPoint = new SKPoint(_canvasView.CanvasSize.Width * point.X / _canvasView.Width, _canvasView.CanvasSize.Height * point.Y / _canvasView.Height);

            // The same canvas point feeds the scroll/zoom recognizer and the renderer's own touch
            // handling.
            _touchGestureRecognizer?.ProcessTouchEvent(args.Id, args.Type, canvasPoint);
            ((ITouchable)Renderer)?.OnTouch(TouchIdToGuid(args.Id), canvasPoint.X, canvasPoint.Y, MapTouchActionType(args.Type));
        }

        private TouchActionType MapTouchActionType(TouchTracking.TouchActionType type)
        {
            // Entered maps to Outside, and any value not listed maps to Unsupported.
            return type switch
            {
                TouchTracking.TouchActionType.Cancelled => TouchActionType.Cancel,
                TouchTracking.TouchActionType.Entered => TouchActionType.Outside,
                TouchTracking.TouchActionType.Moved => TouchActionType.Move,
                TouchTracking.TouchActionType.Pressed => TouchActionType.Press,
                TouchTracking.TouchActionType.Released => TouchActionType.Release,
                _ => TouchActionType.Unsupported,
            };
        }

        private Guid TouchIdToGuid(long id)
        {
            // The 64-bit id fills the first eight bytes and the rest stay zero, so the same id
            // always yields the same Guid and different ids yield different Guids.
            var bytes = new byte[16];
            BitConverter.GetBytes(id).CopyTo(bytes, 0);
            return new Guid(bytes);
        }

        private void InitializeBindings()
        {
            // Disposing the set at the end of the method applies all of these bindings.
            using var set = this.CreateBindingSet<QuavitoSkiaRenderView, QuavitoBaseSkiaRenderViewModel>();

            set.Bind().For(p => p.ViewZoom).To(vm => vm.ViewZoom);
            set.Bind().For(p => p.Renderer).To(vm => vm.Renderer);
            set.Bind().For(p => p.View).To(vm => vm.View);
            set.Bind().For(p => p.EnableZooming).To(vm => vm.EnableZooming);
            set.Bind().For(p => p.EnableScrolling).To(vm => vm.EnableScrolling);
            set.Bind().For(p => p.ViewAlignment).To(vm => vm.ViewAlignment);
            set.Bind().For(p => p.ViewRotation).To(vm => vm.ViewRotation);
            set.Bind().For(p => p.DisableValidateBoundaries).To(vm => vm.DisableValidateBoundaries);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            // Without a renderer there is nothing to re-center or redraw.
            if (Renderer == null)
            {
                return;
            }

            // Each layout pass re-centers the scene before layout runs, so zoom and alignment use
            // the new center.
            UpdateSceneCenter();
            UpdateLayout();
            RedrawRendering();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Only the first attach sets visibility; later attaches return early.
            if (IsVisible)
            {
                return;
            }

            IsVisible = true;
            if (Renderer != null)
            {
                Renderer.IsVisible = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // The managed path clears bindings and detaches every handler and loop entry, so the
            // renderer and loop controller no longer call back into this view.
            if (disposing)
            {
                BindingContext?.ClearAllBindings();
                if (_touchHandler != null)
                {
                    _touchHandler.UnregisterEvents(_canvasView);
                    _touchHandler.TouchAction -= OnTouch;
                }

                if (Renderer != null)
                {
                    Renderer.RequestStartOrStopDrawLoop -= OnRenderingNeedsDisplay;
                    Renderer.RequestLayout -= OnRenderingNeedsLayout;
                    QuavitoRenderLoopController.Instance.RemoveRendering(Renderer);
                }

                if (_canvasView != null)
                {
                    _canvasView.PaintSurface -= OnPaintSurface;
                }
            }
            else
            {
                // The finalizer path only disposes the canvas view.
                _canvasView?.Dispose();
            }

            // The flag is set before base disposal so that posted callbacks and setters arriving
            // afterwards return early.
            _isDisposed = true;
            base.Dispose(disposing);
        }
    }
}

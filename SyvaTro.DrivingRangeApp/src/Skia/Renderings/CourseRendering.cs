/*
 * Draws a 3D course scene onto a SkiaSharp canvas through a perspective camera, and keeps 2D
 * overlay view models placed over the projected scene. Callers set the camera and bay with
 * UpdateCameraAndBay, add or remove Skia overlays and overlay views, and pass in dispersion
 * ellipses. Each of these changes marks the view as needing display, and raises NeedsDisplayEvent
 * if the view is visible. Draw then builds a fresh SkiaRenderer, draws the Skia overlays and
 * ellipses, and projects overlay view anchors to normalized screen positions when the cache is
 * invalid. _drawLock serializes drawing, while _skiaOverlaysLock guards iteration and mutation of
 * the overlay list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using MvvmCross.Base;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Skia.Helper;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Projection;
using SyvaTro.Graphics3D.Skia;
using SkiaSharp;
using SyvaTro.AppCore.Extensions.DispersionEllipses;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings
{
    public class CourseRendering : ISkiaRendering, ICourseRendering
    {
        #region Public and Protected Fields

        public event EventHandler? NeedsDisplayEvent;

        public event EventHandler? BeginAnimationEvent;

        public event EventHandler? EndAnimationEvent;

        public event EventHandler<float[]>? OnTouchEvent;

        /// <summary>
        /// Changing this redraws at once, because Draw checks it both for debug-only Skia overlays
        /// and for the DrawDebug markers.
        /// </summary>
        public bool IsDebugEnabled
        {
            get => _isDebugEnabled;
            set
            {
                _isDebugEnabled = value;
                NeedsDisplayEventInvoker();
            }
        }

        public bool EnableTouch { get; set; }

        protected void OnTouchEventInvoker(float[] args)
        {
            OnTouchEvent?.Invoke(this, args);
        }

        public bool IsVisible { get; private set; }

        /// <summary>
        /// Raises the display request after setting IsVisible, so a change that was flagged while
        /// hidden gets drawn once the view shows.
        /// </summary>
        public void OnWillAppear()
        {
            IsVisible = true;
            NeedsDisplayEventInvoker();
        }

        /// <summary>
        /// Only stops NeedsDisplayEvent from firing; later changes still set
        /// NeedsDisplayWasInvoked, so NeedsDisplay stays true until the next Draw.
        /// </summary>
        public void OnWillHide()
        {
            IsVisible = false;
        }

        protected bool NeedsDisplayWasInvoked { get; private set; }

        /// <summary>
        /// Subclasses can override this to ask for redraws beyond the flag; the base value is
        /// cleared only at the end of Draw.
        /// </summary>
        public virtual bool NeedsDisplay => NeedsDisplayWasInvoked;

        /// <summary>
        /// All mutators funnel through here. The flag is set whether or not the view is visible, so
        /// no change is lost while hidden, but listeners are told only when visible.
        /// </summary>
        protected void NeedsDisplayEventInvoker()
        {
            NeedsDisplayWasInvoked = true;

            if (_writeDebug)
            {
                global::System.Diagnostics.Debug.WriteLine($"{DebugName}.{nameof(NeedsDisplayEventInvoker)}: NeedsDisplayEventInvoker");
            }

            if (IsVisible)
            {
                NeedsDisplayEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        protected void BeginAnimationEventInvoker()
        {
            BeginAnimationEvent?.Invoke(this, EventArgs.Empty);
        }

        protected void EndAnimationEventInvoker()
        {
            EndAnimationEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Holds the renderer of the most recent completed Draw, so subclasses can project points
        /// outside a draw pass with the last frame's camera and canvas.
        /// </summary>
        protected SkiaRenderer? LastRenderer { get; private set; }

        protected float GroundHeight { get; set; } = 0.0f;

        #endregion

        #region Private fields

        /// <summary>
        /// Canvas sizes are whole pixels, so any change of one pixel or more exceeds this tolerance
        /// and triggers a field of view update.
        /// </summary>
        private const float EPSILON = 0.0001f;

        private bool _isDebugEnabled;

        private bool _writeDebug;

        private float _lastCanvasWidth;

        private float _lastCanvasHeight;

        /// <summary>
        /// Guards SkiaOverlays and the dispersion ellipse loop. Monitor locks are re-entrant, so
        /// the CollectionChanged handler can lock again while AddSkiaOverlay already holds it on
        /// the same thread.
        /// </summary>
        private readonly object _skiaOverlaysLock = new object();

        #endregion

        #region Protected fields

        /// <summary>
        /// Created once in the constructor and changed in place by Reset, UpdateSetup and Draw;
        /// Draw writes a horizontal field of view into it.
        /// </summary>
        protected PerspectiveCamera Camera;

        private SkiaRenderer? _renderer;

        public float ImageScaleFactor { get; set; } = 1.0f;

        /// <summary>
        /// Added to every world position before projection, so site-anchored data in local
        /// coordinates lines up with the camera's frame.
        /// </summary>
        protected Vector3 SiteOffset { get; set; } = new Vector3(0.0f, 0.0f, 0.0f);

        /// <summary>
        /// Origin for overlay views anchored to the bay; it is set by UpdateCameraAndBay and stays
        /// at zero until then.
        /// </summary>
        protected Vector3 _bayLocation;

        protected Vector2? Touch;

        private SKPaint DebugTextPaint { get; set; } = new SKPaint()
        {
            Color = SKColors.DarkRed,
            TextAlign = SKTextAlign.Center,
            TextSize = 50,
            IsAntialias = true,
        };

        private SKPaint DebugTextPaintBlue { get; set; } = new SKPaint()
        {
            Color = SKColors.Blue,
            TextAlign = SKTextAlign.Center,
            TextSize = 50,
            IsAntialias = true,
        };

        #endregion

        #region Public Properties
        
        public virtual string DebugName { get; set; } = "CourseRendering";

        /// <summary>
        /// Kept sorted by ZIndex through the CollectionChanged handler wired in the constructor, so
        /// drawing in list order paints lower ZIndex first.
        /// </summary>
        public ObservableCollection<SkiaOverlay> SkiaOverlays { get; set; }

        public ObservableCollection<OverlayViewModel> OverlayViews { get; set; }

        /// <summary>
        /// Returns a lazy query, so enumerating it later reflects changes made to OverlayViews in
        /// the meantime.
        /// </summary>
        public IEnumerable<OverlayViewModel>? GetOverlayViewsByType(OverlayViewType type)
        {
            return OverlayViews?.Where(item => item.OverlayType == type);
        }

        #endregion

        /// <summary>
        /// Sets only the flag; screen positions of overlay views are recomputed on the next Draw,
        /// not here.
        /// </summary>
        public void InvalidateCache()
        {
            _overlayTargetsNeedUpdate = true;

            if (_writeDebug)
            {
                global::System.Diagnostics.Debug.WriteLine($"{DebugName}.{nameof(InvalidateCache)}: InvalidateCache");
            }
        }

        private bool _overlayTargetsNeedUpdate = true;

        private readonly object _drawLock = new object();

        /// <summary>
        /// Each call clears the canvas and redraws everything; the order is field of view update,
        /// renderer creation, Skia overlays, ellipses, overlay view projection and debug markers.
        /// </summary>
        public virtual void Draw(SKCanvas canvas, float fps)
        {
            lock (_drawLock)
            {
                canvas.Clear();

                // Half sizes are used for the field of view conversion and the change check;
                // halving both keeps the aspect ratio, so 1080 by 1920 gives 540 by 960, the same
                // 9:16 ratio.
                int w = canvas.DeviceClipBounds.Width / 2;
                int h = canvas.DeviceClipBounds.Height / 2;

                // The camera needs a new horizontal field of view whenever the vertical value was
                // set or the canvas changed shape, since the conversion depends on width and
                // height.
                if (_fieldOfViewChanged || Math.Abs(_lastCanvasHeight - h) > EPSILON || Math.Abs(_lastCanvasWidth - w) > EPSILON)
                {
                    _lastCanvasHeight = h;
                    _lastCanvasWidth = w;
                    InvalidateCache();

                    // Overlay positions depend on the projection, so the cache was invalidated
                    // just above, before the camera changes.
                    Camera.FieldOfView = (float)MathHelper.VerticalToHorizontalFieldOfView(GetFieldOfViewV(), w, h);

                    _fieldOfViewChanged = false;
                }

                // The renderer wraps this specific canvas, so it is rebuilt each frame; everything
                // below that projects points needs it, which is why overlay projection happens
                // only inside Draw.
                _renderer = new SkiaRenderer(canvas, Camera, true);
                _renderer.Canvas.Clear();

                DrawSkiaTargets();
                DrawDispersionEllipses();

                if (_writeDebug)
                {
                    global::System.Diagnostics.Debug.WriteLine($"CourseRendering.Draw: DrawLineTargets");
                }

                // Projecting overlay views runs only after InvalidateCache, a change to
                // OverlayViews, or a camera or canvas change, not every frame.
                if (_overlayTargetsNeedUpdate)
                {
                    UpdateOverlayTargets(canvas, OverlayViews);
                    _overlayTargetsNeedUpdate = false;
                }

                if (IsDebugEnabled)
                {
                    DrawDebug(canvas);
                }

                // Cleared only after a full pass, so a request raised during the draw may be
                // dropped if it arrives before this line.
                NeedsDisplayWasInvoked = false;

                if (_writeDebug)
                {
                    global::System.Diagnostics.Debug.WriteLine($"{DebugName}.{nameof(Draw)}: CourseRendering");
                }

                LastRenderer = _renderer;
            }
        }

        private void DrawSkiaTargets()
        {
            if (SkiaOverlays != null)
            {
                lock (_skiaOverlaysLock)
                {
                    // Iterates a snapshot so an overlay added or removed from another thread
                    // cannot break the loop; the lock also keeps the sort in the add handler from
                    // moving items mid-copy.
                    foreach (var target in SkiaOverlays.ToList())
                    {
                        // Debug-only overlays are drawn only while debug is on, and hidden
                        // overlays are never drawn.
                        if (!target.IsDebugOnly || (target.IsDebugOnly && IsDebugEnabled))
                        {
                            if (!target.IsHidden)
                            {
                                target.SkiaOverlayRendering.Draw(_renderer, target, SiteOffset);
                            }
                        }
                    }
                }
            }
        }

        private IList<QuavitoDispersionEllipse>? _dispersionEllipses;
        
        /// <summary>
        /// Draws nothing until UpdateDispersionEllipse has supplied a list.
        /// </summary>
        private void DrawDispersionEllipses()
        {
            if (_dispersionEllipses == null)
            {
                return;
            }

            lock (_skiaOverlaysLock)
            {
                foreach (var ellipse in _dispersionEllipses)
                {
                    // Ellipses built from fewer than two points are skipped along with invisible
                    // ones.
                    if (ellipse.PointCount > 1 && ellipse.IsVisible)
                    {
                        DrawEllipse(ellipse);
                    }
                }
            }
        }

        /// <summary>
        /// Draws each ellipse as a white outline ring on the horizontal ground plane at the
        /// ellipse's average height, rotated by its angle.
        /// </summary>
        private void DrawEllipse(QuavitoDispersionEllipse ellipse)
        {
            const float lineThickness = 5f;
            var width = ellipse.Width;
            // A size of 1 or less is raised to 5, and the stroke thickness is then added to each
            // axis; a width of 0.8 becomes 5 and then 10, giving a radius of 5.
            width = width <= 1f ? 5f : width;
            width += lineThickness;
            var height = ellipse.Height;
            height = height <= 1f ? 5f : height;
            height += lineThickness;
            var centerX = ellipse.CenterX;
            var centerY = ellipse.CenterY;
            var angle = ellipse.Angle;
            var outlineWidth = 0.5f;

            // The ellipse's 2D centre maps to world X and Z, with AverageY as the height;
            // SiteOffset moves it into the camera's frame.
            var location = new Vector3(centerX, ellipse.AverageY, centerY);
            location += SiteOffset;
            // Plane axes along world X and Z put the local 2D drawing on a horizontal plane, so
            // canvas units here are world units, not pixels.
            using (_renderer.DrawOnPlane(location, new Vector3(1, 0, 0), new Vector3(0, 0, 1)))
            {
                SKPath outerPath = new SKPath();
                outerPath.AddOval(SkiaHelper.GetRectForOval(new SKPoint(0, 0), width / 2, height / 2), SKPathDirection.Clockwise);
                SKPath innerPath = new SKPath();
                // The second oval goes the opposite way round, so under the winding fill rule the
                // inner area cancels and only a band of outlineWidth remains filled.
                outerPath.AddOval(SkiaHelper.GetRectForOval(new SKPoint(0, 0), width / 2 - outlineWidth,
                    height / 2 - outlineWidth), SKPathDirection.CounterClockwise);
                outerPath = outerPath.Op(innerPath, SKPathOp.Difference);

                using (SKPaint paint = new SKPaint
                {
                    Color = SKColors.White,
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true
                })
                {
                    // The rotation is applied inside the plane scope, so the angle turns the
                    // ellipse about its centre within the ground plane.
                    _renderer.Canvas.RotateDegrees(angle);
                    _renderer.Canvas.DrawPath(outerPath, paint);
                }
            }
        }

        /// <summary>
        /// Projects each overlay view's 3D anchor into pixels and stores a frame relative to the
        /// full canvas size; views that are not hidden are also told about the new frame.
        /// </summary>
        private void UpdateOverlayTargets(SKCanvas canvas, ObservableCollection<OverlayViewModel> targets)
        {
            Vector2 point = new Vector2();

            if (targets != null)
            {
                foreach (OverlayViewModel target in targets.ToArray())
                {
                    Vector3 location = new Vector3();
                    // Site uses PositionXYZ as given, Bay offsets it from _bayLocation, and Custom
                    // offsets it by AnchorXYZ; any other anchor leaves location at the origin.
                    switch (target.OverlayAnchor)
                    {
                        case OverlayAnchor.Site:
                            {
                                location.X = target.PositionXYZ[0];
                                location.Y = target.PositionXYZ[1];
                                location.Z = target.PositionXYZ[2];
                                break;
                            }

                        case OverlayAnchor.Bay:
                            {
                                location.X = _bayLocation.X + target.PositionXYZ[0];
                                location.Y = _bayLocation.Y + target.PositionXYZ[1];
                                location.Z = _bayLocation.Z + target.PositionXYZ[2];
                                break;
                            }
                        
                        case OverlayAnchor.Custom:
                            {
                                location.X = target.PositionXYZ[0] + target.AnchorXYZ[0];
                                location.Y = target.PositionXYZ[1] + target.AnchorXYZ[1];
                                location.Z = target.PositionXYZ[2] + target.AnchorXYZ[2];
                                break;
                            }

                    }
                    // SiteOffset is added only for projection; location stays in site coordinates
                    // for the hit-area box below, which adds the offset itself.
                    _renderer.GetPixelPosition(location + SiteOffset, out point);

                    // Hit areas get a sized and rotated box; all other views get only a relative
                    // origin. On a 1080 by 1920 canvas, a point projected to (540, 960) gives
                    // origin [0.5, 0.5].
                    if (target.OverlayType == OverlayViewType.HitArea)
                    {
                        var frame = GetHitAreaMinimumBoundingBox(location, target, canvas);
                        target.Relative2DFrame = frame;

                        if (!target.IsHidden)
                        {
                            target.RaisePositionChanged(frame);
                        }
                    }
                    else
                    {
                        //normal
                        var relativeFrame = new OverlayViewFrame
                        {
                            Origin = new[]
                                    {
                                        point.X / canvas.DeviceClipBounds.Width,
                                        point.Y / canvas.DeviceClipBounds.Height
                                    },
                            CanvasWidth = canvas.DeviceClipBounds.Width,
                            CanvasHeight = canvas.DeviceClipBounds.Height
                        };


                        target.Relative2DFrame = relativeFrame;

                        if (!target.IsHidden)
                        {
                            target.RaisePositionChanged(relativeFrame);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subclasses can override this to add more debug drawing; it runs only when IsDebugEnabled
        /// is true.
        /// </summary>
        protected virtual void DrawDebug(SKCanvas canvas)
        {
            SkiaHelper.DrawDebug(_renderer, 0x7F);

            Vector2 point = new Vector2();
            // The look-at point is projected without SiteOffset, while the bay and site markers
            // below add it.
            _renderer.GetPixelPosition(GetLookAt(), out point);
            _renderer.Canvas.DrawOval(SkiaHelper.GetRectForOval(new SKPoint(point.X, point.Y), 10), new SKPaint() { Color = SKColors.Blue });

            // The small magenta dot drawn after the bay marker projects SiteOffset alone, which
            // marks the site origin on screen.
            _renderer.GetPixelPosition(_bayLocation + SiteOffset, out point);
            _renderer.Canvas.DrawOval(SkiaHelper.GetRectForOval(new SKPoint(point.X, point.Y), 10), new SKPaint() { Color = SKColors.Blue });

            _renderer.GetPixelPosition(SiteOffset, out point);
            _renderer.Canvas.DrawOval(SkiaHelper.GetRectForOval(new SKPoint(point.X, point.Y), 5), new SKPaint() { Color = SKColors.DarkMagenta });
        }

        /// <summary>
        /// Measures a target's extent by projecting the four edge midpoints of its OriginalFrame,
        /// and returns the reference point and the width and height, each divided by the canvas
        /// size.
        /// </summary>
        private float[] GetHitArea(Vector3 targetLocation, OverlayViewModel target, Vector2 refPoint, SKCanvas canvas)
        {
            Vector2 left = new Vector2();
            Vector2 right = new Vector2();
            Vector2 upper = new Vector2();
            Vector2 lower = new Vector2();

            //left
            var leftVector = targetLocation;
            // Frame width is laid along world Z and frame height along world X, matching
            // GetHitAreaMinimumBoundingBox.
            leftVector.Z -= target.OriginalFrame.Width / 2;
            //right
            var rightVector = targetLocation;
            rightVector.Z += target.OriginalFrame.Width / 2;
            //upper
            var upperVector = targetLocation;
            upperVector.X -= target.OriginalFrame.Height / 2;
            //lower
            var lowerVector = targetLocation;
            lowerVector.X += target.OriginalFrame.Height / 2;


            _renderer.GetPixelPosition(leftVector + SiteOffset, out left);
            _renderer.GetPixelPosition(rightVector + SiteOffset, out right);
            _renderer.GetPixelPosition(upperVector + SiteOffset, out upper);
            _renderer.GetPixelPosition(lowerVector + SiteOffset, out lower);


            // Width comes from horizontal pixels between the left and right projections and height
            // from vertical pixels between upper and lower, so any tilt of the box on screen is
            // ignored.
            float width = right.X - left.X;
            float height = lower.Y - upper.Y;

            return new[]
            {
                refPoint.X / canvas.DeviceClipBounds.Width,
                refPoint.Y / canvas.DeviceClipBounds.Height,
                width / canvas.DeviceClipBounds.Width,
                height / canvas.DeviceClipBounds.Height
            };

        }

        /// <summary>
        /// Builds a hit-area frame centred on the target's projected location, with the projected
        /// size as a fraction of the canvas and the rotation copied from OriginalFrame.
        /// </summary>
        private OverlayViewFrame GetHitAreaMinimumBoundingBox(Vector3 targetLocation, OverlayViewModel target, SKCanvas canvas)
        {
            Vector2 point = new Vector2();

            //Bounding box around target
            var leftVector = targetLocation;
            // Each edge midpoint sits half the frame size from the centre; a frame 10 wide puts
            // the left and right points at Z minus 5 and Z plus 5.
            leftVector.Z -= target.OriginalFrame.Width / 2;
            var rightVector = targetLocation;
            rightVector.Z += target.OriginalFrame.Width / 2;
            var upperVector = targetLocation;
            upperVector.X -= target.OriginalFrame.Height / 2;
            var lowerVector = targetLocation;
            lowerVector.X += target.OriginalFrame.Height / 2;

            // This centre projection gives the frame's Origin, so Origin is the rectangle's
            // centre, not a corner.
            _renderer.GetPixelPosition(targetLocation + SiteOffset, out point);

            Vector2 left = new Vector2();
            _renderer.GetPixelPosition(leftVector + SiteOffset, out left);
            Vector2 right = new Vector2();
            _renderer.GetPixelPosition(rightVector + SiteOffset, out right);
            Vector2 upper = new Vector2();
            _renderer.GetPixelPosition(upperVector + SiteOffset, out upper);
            Vector2 lower = new Vector2();
            _renderer.GetPixelPosition(lowerVector + SiteOffset, out lower);

            // These are pixel extents measured on screen axes, so the box grows or shrinks with
            // camera distance and perspective.
            var width = right.X - left.X;
            var height = lower.Y - upper.Y;

            //Rectangle origin as center
            return new OverlayViewFrame
                {
                    Origin = new[]
                                     {
                                         point.X/canvas.DeviceClipBounds.Width,
                                         point.Y/canvas.DeviceClipBounds.Height
                                     },
                    Width = width / canvas.DeviceClipBounds.Width,
                    Height = height / canvas.DeviceClipBounds.Height,
                    Rotation = target.OriginalFrame.Rotation,
                    CanvasWidth = canvas.DeviceClipBounds.Width,
                    CanvasHeight = canvas.DeviceClipBounds.Height
                };
        }

        /// <summary>
        /// Keeps a reference to the caller's list rather than a copy, so later changes to that list
        /// show up on the next draw.
        /// </summary>
        public void UpdateDispersionEllipse(IList<QuavitoDispersionEllipse> ellipses)
        {
            _dispersionEllipses = ellipses;
            NeedsDisplayEventInvoker();
        }

        /// <summary>
        /// Stores the setup, applies the camera values, then sets the bay origin; UpdateSetup
        /// invalidates the overlay cache, so every overlay view is projected again on the next
        /// Draw.
        /// </summary>
        public virtual void UpdateCameraAndBay(CourseRenderingSetup setup, Vector3 bayLocation)
        {
            CurrentSetup = setup;
            // UpdateSetup sets the position before the look-at point, because the look direction
            // is computed from the current position.
            UpdateSetup(setup.Position, setup.LookAt, setup.UpDirection, setup.FieldOfViewVertical, setup.Roll, setup.SiteOffset, setup.GroundHeight);
            _bayLocation = bayLocation;
            
            NeedsDisplayEventInvoker();
        }

        public CourseRenderingSetup CurrentSetup { get; private set; }

        /// <summary>
        /// The base class ignores touches and returns null; subclasses override this with
        /// coordinates relative to the view.
        /// </summary>
        public virtual object OnTouch(float xRelative, float yRelative)
        {
            return null;
        }

        /// <summary>
        /// Removal raises CollectionChanged for each item, which flags the overlay cache and asks
        /// for a redraw each time; the final call asks once more.
        /// </summary>
        public void RemoveAllOverlayViewsWithType(OverlayViewType type)
        {
            // ToList copies the matches first, because removing from OverlayViews while
            // enumerating the Where query would throw.
            foreach (var item in OverlayViews.Where(item => item.OverlayType == type).ToList())
            {
                OverlayViews.Remove(item);
            }
            NeedsDisplayEventInvoker();
        }

        public void RemoveOverlayView(OverlayViewModel target)
        {
            OverlayViews.Remove(target);
            NeedsDisplayEventInvoker();
        }


        /// <summary>
        /// Does nothing when SkiaOverlays is null. Otherwise each match is removed through
        /// RemoveSkiaOverlay, so every removal takes the overlay lock.
        /// </summary>
        public void RemoveAllSkiaOverlaysWithType(SkiaOverlayType type)
        {
            var items = SkiaOverlays?.Where(item => item.OverlayType == type).ToList();
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                RemoveSkiaOverlay(item);
            }

            NeedsDisplayEventInvoker();
        }

        public void AddSkiaOverlay(SkiaOverlay skiaOverlay)
        {
            // Add raises CollectionChanged on this thread while the lock is held, and the handler
            // then moves the new item to its ZIndex slot.
            lock (_skiaOverlaysLock)
            {
                SkiaOverlays.Add(skiaOverlay);
            }

            NeedsDisplayEventInvoker();
        }

        public void RemoveSkiaOverlay(SkiaOverlay target)
        {
            lock (_skiaOverlaysLock)
            {
                SkiaOverlays.Remove(target);
            }

            NeedsDisplayEventInvoker();
        }

        #region Camera

        /// <summary>
        /// The order matters: position and up direction first, then the field of view flag, then
        /// the look direction from the new position, then roll on the resulting orientation.
        /// </summary>
        private void UpdateSetup(Vector3 newLocation, Vector3 newLookAt, Vector3 newUpDirection, float fovV, float roll, Vector3 newSiteOffset, float groundHeight)
        {
            Camera.Position = newLocation;
            Camera.UpDirection = newUpDirection;
            UpdateFieldOfViewV(fovV);
            UpdateLookAt(newLookAt);
            // Roll comes after the look direction is set, so it rotates the camera about the final
            // viewing axis.
            CameraOperations.Roll(Camera, roll);
            SiteOffset = newSiteOffset;
            GroundHeight = groundHeight;

            InvalidateCache();
        }

        private Vector3 _lookAt;
        private bool _fieldOfViewChanged;

        public Vector3 GetLookAt()
        {
            return _lookAt;
        }

        /// <summary>
        /// The look-at point is stored apart from the camera because the camera keeps only a
        /// direction, which is needed again for debug output.
        /// </summary>
        private void UpdateLookAt(Vector3 newPos)
        {
            _lookAt = newPos;

            Camera.LookDirection = _lookAt - Camera.Position;
        }

        private float _fieldOfViewVertical = 20f;

        public float GetFieldOfViewV()
        {
            return _fieldOfViewVertical;
        }

        /// <summary>
        /// Stores the vertical value only; the camera's horizontal field of view is recomputed in
        /// the next Draw, once the canvas size is known.
        /// </summary>
        private void UpdateFieldOfViewV(float fovV)
        {
            _fieldOfViewVertical = fovV;
            _fieldOfViewChanged = true;
        }

        #endregion

        /// <summary>
        /// The FOV shown is the camera's value, which is horizontal once Draw has run;
        /// GetFieldOfViewV returns the vertical one.
        /// </summary>
        public string GetDebugInfo()
        {
            return "Camera\n" +
                   $"Pos: {Camera.Position.X:F2}/{Camera.Position.Y:F2}/{Camera.Position.Z:F2}" + "\n" +
                   $"LookAt: {GetLookAt().X:F2}/{GetLookAt().Y:F2}/{GetLookAt().Z:F2}" + "\n" +
                   $"UpDirection: {Camera.UpDirection.X:F2}/{Camera.UpDirection.Y:F2}/{Camera.UpDirection.Z:F2}" + "\n" +
                   $"FOV: {Camera.FieldOfView:F2}" + "\n" +
                   $"Bay: {_bayLocation.X:F2}/{_bayLocation.Y:F2}/{_bayLocation.Z:F2}" + "\n" +
                   $"SiteOffset: {SiteOffset.X:F2}/{SiteOffset.Y:F2}/{SiteOffset.Z:F2}" + "\n";
        }

        /// <summary>
        /// Puts the camera at the origin with a zero look direction, Y as up, no roll, and a depth
        /// range from 0 to 400.
        /// </summary>
        public void Reset()
        {
            Camera.LookDirection = new Vector3(0.0f, 0.0f, 0.0f);
            Camera.Position = new Vector3(0.0f, 0.0f, 0.0f);
            Camera.UpDirection = new Vector3(0.0f, 1.0f, 0.0f);
            CameraOperations.Roll(Camera, 0.0f);
            Camera.NearPlaneDistance = 0.0f;
            Camera.FarPlaneDistance = 400.0f;
        }

        /// <summary>
        /// Sets up the camera and both collections, then wires change handlers so list edits ask
        /// for a redraw.
        /// </summary>
        public CourseRendering() : base()
        {
            Camera = new SyvaTro.Graphics3D.Projection.PerspectiveCamera();
            Reset();

            OverlayViews = new ObservableCollection<OverlayViewModel>();
            SkiaOverlays = new ObservableCollection<SkiaOverlay>();

            // Any change to the overlay views, including moves and resets, forces their screen
            // positions to be recomputed.
            this.OverlayViews.CollectionChanged += (sender, e) =>
                {
                    _overlayTargetsNeedUpdate = true;
                    NeedsDisplayEventInvoker();
                };
            // Only Add actions trigger sorting. The Move that SortSource causes raises a Move
            // action, so the handler does not recurse, though it still asks for a redraw.
            this.SkiaOverlays.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (var i in e.NewItems)
                    {
                        if (i is SkiaOverlay skiaOverlay)
                        {
                            lock (_skiaOverlaysLock)
                            {
                                SortSource(SkiaOverlays, skiaOverlay);
                            }
                        }
                    }
                }
                NeedsDisplayEventInvoker();
            };
        }

        /// <summary>
        /// Moves a newly added item to where a stable sort by ZIndex would place it. With ZIndex
        /// values [1, 3, 2] and the 2 just added, the old index is 2 and the new index is 1.
        /// </summary>
        private void SortSource(ObservableCollection<SkiaOverlay> source, SkiaOverlay item)
        {
            var oldIndex = source.IndexOf(item);
            // OrderBy is stable, so an added item placed after others with the same ZIndex stays
            // after them and is drawn on top of them.
            var newIndex = source.OrderBy(a => a.ZIndex).ToList().IndexOf(item);
            source.Move(oldIndex, newIndex);
        }
    }
}

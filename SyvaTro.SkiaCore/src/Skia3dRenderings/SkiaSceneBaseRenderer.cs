using System;
using System.Collections.Immutable;
using System.Linq;
using SkiaSharp;
using SkiaScene;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.SkiaCore.Skia3dRenderings
{
    /// <inheritdoc cref="IRenderLoopChild" />
    public class SkiaSceneBaseRenderer : ISkiaSceneBaseRenderer
    {
        /// <inheritdoc />
        public bool DrawDebug { get; set; }

        /// <inheritdoc />
        public virtual string DebugName { get; set; } = nameof(SkiaSceneBaseRenderer);

        /// <summary>
        /// Empty means no size is set, which the 3D renderer checks before choosing a renderer.
        /// </summary>
        private SKSize _canvasSize = SKSize.Empty;
        private SKRect? _regionOfInterest;

        /// <summary>
        /// Retrieve a collection of ChildRenders
        /// </summary>
        /// <returns></returns>
        public ImmutableList<IChildRendering> ChildRenderings { get; protected set; } =
            ImmutableList<IChildRendering>.Empty;

        /// <inheritdoc />
        public event EventHandler<bool> RequestStartOrStopDrawLoop;

        /// <inheritdoc />
        public event EventHandler<bool> RequestLayout;

        /// <inheritdoc />
        public SKRect? RegionOfInterest
        {
            get => _regionOfInterest;
            set
            {
                _regionOfInterest = value;
                // Layout is requested on every assignment, even when the value does not change.
                RequestLayout?.Invoke(this, true);
            }
        }

        /// <inheritdoc />
        public virtual bool NeedsUpdate { get; set; }

        /// <inheritdoc />
        public virtual bool IsVisible { get; set; }

        /// <inheritdoc />
        public SKSize CanvasSize
        {
            get => _canvasSize;
            set
            {
                _canvasSize = value;
                // Same rule as RegionOfInterest: every assignment requests a layout.
                RequestLayout?.Invoke(this, true);
            }
        }

        /// <inheritdoc />
        public virtual void InvalidateCache()
        {
        }

        /// <inheritdoc />
        public virtual object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType)
        {
            return null;
        }

        /// <inheritdoc />
        public virtual void Render(SKCanvas canvas, float angleInRadians, SKPoint center, float scale)
        {
            // The base renderer clears the whole canvas on every frame before drawing the 2D
            // children.
            canvas.Clear();
            DrawChildren(canvas, angleInRadians, center, scale);
        }

        /// <summary>
        /// Used to draw 2d renderings on the base 2d canvas.
        /// Override this method to satisfy your needs.
        /// </summary>
        protected virtual void DrawChildren(SKCanvas canvas, float angleInRadians, SKPoint center, float scale)
        {
            var childRenderings = ChildRenderings.OfType<ISkia2dRendering>().OrderBy(r => r.ZIndex);
            foreach (var child in childRenderings)
            {
                child.AngleInRadians = angleInRadians;
                child.Center = center;
                child.Scale = scale;
                
                child.Render(canvas);
            }

            // Recomputed after drawing, so a child that finished animating during this frame lets
            // the loop stop.
            NeedsUpdate = ChildRenderings.OfType<ISkia2dRendering>().Any(r => r.NeedsUpdate);
        }

        /// <summary>
        /// Add a child rendering to be rendered when needed.
        /// </summary>
        public void AddChildRendering(IChildRendering rendering)
        {
            ChildRenderings = ChildRenderings.Add(rendering);
            // Hooking the child's RequestUpdate into this renderer lets its update requests start
            // the draw loop. Adding the same instance twice subscribes it twice.
            rendering.RequestUpdate += RequestUpdate;
        }

        /// <summary>
        /// Remove a child rendering from this instance.
        /// </summary>
        /// <param name="rendering">The rendering instance or rendering id</param>
        public void RemoveChildRendering(IChildRendering rendering)
        {
            // Removing an unknown rendering does nothing and leaves its subscription alone.
            if (!ChildRenderings.Contains(rendering))
            {
                return;
            }

            ChildRenderings = ChildRenderings.Remove(rendering);
            rendering.RequestUpdate -= RequestUpdate;
        }

        /// <summary>
        /// executed as an event handler to support having an inner skia canvas to have its own cache
        /// We must call request update on outer canvas which will notify inner canvas that it needs to redraw cache
        /// </summary>
        /// <param name="child">The child who wants to update</param>
        /// <param name="needsUpdate">Request update</param>
        protected void RequestUpdate(object child, bool needsUpdate)
        {
            // A request with false never clears NeedsUpdate; it is cleared only during rendering.
            if (needsUpdate == false)
            {
                return;
            }

            NeedsUpdate = true;
            // The child is passed as the sender, so listeners can tell which rendering asked.
            RequestStartOrStopDrawLoop?.Invoke(child, true);
        }


        /// <inheritdoc />
        ~SkiaSceneBaseRenderer()
        {
            Dispose(false);
            GC.SuppressFinalize(this);
        }
        
        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Override to automatically dispose child renderings instances
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Each child is unsubscribed before it is disposed, so a disposing child cannot
            // restart the loop.
            if (ChildRenderings != null)
            {
                foreach (var rendering in ChildRenderings)
                {
                    rendering.RequestUpdate -= RequestUpdate;
                    rendering.Dispose();
                }

                ChildRenderings = ChildRenderings.Clear();
            }
        }
    }
}

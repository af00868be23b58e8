/*
 * Keeps a set of trajectory renderings, each identified by a Guid, and draws them into a
 * SkiaRenderer. A CollectionChanged handler on TrajectoryRenderings sets NeedsUpdate and raises
 * RequestUpdate unless RequestRedrawOnTrajectoryRenderingsCollectionChanged is false. Draw renders
 * every shadow before any trajectory line, so no shadow covers a path, and then clears
 * NeedsUpdate. Dispose detaches the handler, disposes each rendering and empties the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using SkiaSharp;
using SyvaTro.Api.Measures;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Helper;
using SyvaTro.SkiaCore.Interfaces;
using SyvaTro.SkiaCore.Trajectories;

namespace SyvaTro.SkiaCore.Skia3dRenderings.Trajectories
{
    public class TrajectoryRenderer : ISkia3dRendering
    {
        private bool _isDisposed;

        public event EventHandler<bool> RequestUpdate;

        public int ZIndex { get; set; }
        public bool Hidden { get; set; }

        public virtual bool NeedsUpdate { get; protected set; }

        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }

        public float Scale { get; set; }

        /// <summary>
        /// Defaults to true, so Draw also paints the renderer's debug output unless this is turned
        /// off.
        /// </summary>
        public bool DebugEnabled { get; set; } = true;

        public SKColor TrajectoryColor { get; set; } = SKColors.White;
        public float TrajectoryWidth { get; set; } = .05f;
        public ImmutableNotifyCollection<TrajectoryRendering> TrajectoryRenderings { get; } = new ImmutableNotifyCollection<TrajectoryRendering>();

        public bool RequestRedrawOnTrajectoryRenderingsCollectionChanged { get; set; } = true;
        /// <summary>
        /// Passed to renderings built from trajectory arrays; the BallPositions overload does not
        /// take it.
        /// </summary>
        public double TimeInterval { get; set; } = .1;

        public TrajectoryRenderer()
        {
            TrajectoryRenderings.CollectionChanged += TrajectoryRenderingsOnCollectionChanged;
        }

        protected virtual void TrajectoryRenderingsOnCollectionChanged(object sender, ImmutableNotifyCollectionChangedArgs<TrajectoryRendering> e)
        {
            if (!RequestRedrawOnTrajectoryRenderingsCollectionChanged)
                return;

            RequestUpdateInvoker();
        }

        public virtual TrajectoryRendering AddTrajectory(Guid id, IBallTrajectory[] ballTrajectory, float? landingHeight = null,
            bool shouldHideGradient = false)
        {
            // This overload does not look for an existing rendering with the same id and does not
            // set Color, so repeated calls add another rendering each time.
            var trajectoryRendering = new TrajectoryRendering(ballTrajectory, id, TimeInterval, landingHeight, shouldHideGradient);
            OnAdd(trajectoryRendering);
            return trajectoryRendering;
        }

        public virtual TrajectoryRendering AddTrajectory(Guid id, BallTrajectory[] ballTrajectory, float? landingHeight = null,
            bool shouldHideGradient = false)
        {
            // An existing rendering with this id is returned as is, so a second call with the same
            // id adds nothing and ignores the new trajectory and options.
            var trajectoryRendering = TrajectoryRenderings.Items.FirstOrDefault(x => x.Id == id);
            if (trajectoryRendering != null)
            {
                return trajectoryRendering;
            }

            trajectoryRendering = new TrajectoryRendering(ballTrajectory, id, TimeInterval, landingHeight, shouldHideGradient)
            {
                Color = TrajectoryColor,
                Width = TrajectoryWidth
            };
            OnAdd(trajectoryRendering);
            return trajectoryRendering;
        }

        public virtual TrajectoryRendering AddTrajectory(Guid id, IEnumerable<BallPositions> ballTrajectory, float? landingHeight = null,
            bool shouldHideGradient = false)
        {
            var trajectoryRendering = TrajectoryRenderings.Items.FirstOrDefault(x => x.Id == id);
            if (trajectoryRendering != null)
            {
                return trajectoryRendering;
            }

            trajectoryRendering =
                new TrajectoryRendering(ballTrajectory, id, landingHeight, shouldHideGradient)
                {
                    Color = TrajectoryColor,
                    Width = TrajectoryWidth
                };
            OnAdd(trajectoryRendering);
            return trajectoryRendering;
        }

        protected virtual void OnAdd(TrajectoryRendering trajectoryRendering)
        {
            // A null rendering is skipped.
            if (trajectoryRendering == null)
                return;

            // Width comes from TrajectoryWidth for every overload.
            trajectoryRendering.Width = TrajectoryWidth;
            TrajectoryRenderings.Add(trajectoryRendering);
        }

        public virtual void RemoveTrajectory(Guid id)
        {
            var trajectoryRendering = TrajectoryRenderings.Items.FirstOrDefault(x => x.Id == id);
            if (trajectoryRendering == null)
            {
                return;
            }

            TrajectoryRenderings.Remove(trajectoryRendering);
        }

        public virtual void ClearAll()
        {
            TrajectoryRenderings.Clear();
        }

        public void RequestUpdateInvoker()
        {
            // NeedsUpdate is set before RequestUpdate is raised, so a handler that checks
            // NeedsUpdate sees true.
            NeedsUpdate = true;
            RequestUpdate?.Invoke(this, true);
        }

        public virtual void Draw(SkiaRenderer skiaRenderer)
        {
            if (DebugEnabled)
            {
                SkiaRendererHelper.DrawDebug(skiaRenderer, 127);
            }
            foreach (var trajectoryRendering in TrajectoryRenderings.Items)
            {
                // Renderings with no positions are skipped in both passes.
                if (trajectoryRendering.Positions.Length == 0)
                    continue;

                var progress = trajectoryRendering.CurrentProgress;
                // A rendering with no progress set is shown complete. Its progress becomes the
                // last position's time and is stored back, so later frames reuse it.
                if (progress == null)
                {
                    progress = trajectoryRendering.Positions.Last().Time.Value;
                    trajectoryRendering.CurrentProgress = progress;
                }

                // Width is reapplied every frame, so a change to TrajectoryWidth reaches existing
                // renderings.
                trajectoryRendering.Width = TrajectoryWidth;
                trajectoryRendering.DrawShadow(skiaRenderer);
            }

            // The second pass draws all lines only after every shadow, so lines sit on top.
            foreach (var trajectoryRendering in TrajectoryRenderings.Items)
            {
                if (trajectoryRendering.Positions.Length == 0)
                    continue;

                trajectoryRendering.DrawTrajectory(skiaRenderer);
            }

            NeedsUpdate = false;
        }


        public virtual void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            if (TrajectoryRenderings != null)
            {
                // Unsubscribing first keeps the Clear below from reaching the update handler.
                TrajectoryRenderings.CollectionChanged -= TrajectoryRenderingsOnCollectionChanged;
                foreach (var ballTrajectoryRendering in TrajectoryRenderings.Items)
                {
                    ballTrajectoryRendering.Dispose();
                }
                TrajectoryRenderings.Clear();
            }
            _isDisposed = true;
        }
    }
}

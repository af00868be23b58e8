/*
 * Draws a filled, outlined circle at the end of each trajectory, or at the end of its first
 * segment when carry is shown, and records each circle's pixel centre by trajectory Id in
 * ItemsPixelPositions. Trajectories added through AddTrajectoryWithGroupId become
 * GroupedTrajectory items whose circle takes a per-group colour from GroupColors. Selection state
 * from the Set methods decides which circles are dimmed to AlphaForNotSelectedGroups and which
 * selected shot gets a glow. Every setter except a silent SetShowCarry requests a redraw. The
 * paints are shared across circles and restyled per item inside Draw.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SkiaSharp;
using SyvaTro.Api.Measures;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Trajectories;

namespace SyvaTro.SkiaCore.Skia3dRenderings.Trajectories
{
    public class CircleRendererForTrajectoryEndPoints : TrajectoryRenderer
    {
        #region Public methods

        #region RegisterChanges

        public Guid? SelectedGroup { get; private set; }
        public Guid? SelectedShot { get; private set; }
        public bool ShowGlowForSelectedShot { get; set; }

        public bool ShowCarry { get; set; }

        public bool IsContrastMode { get; protected set; }

        /// <summary>
        /// With silent set, the flag changes but no redraw is requested by this call.
        /// </summary>
        public virtual void SetShowCarry(bool showCarry, bool silent = false)
        {
            ShowCarry = showCarry;
            if (!silent)
                RequestUpdateInvoker();
        }

        public virtual void SetContrastMode(bool isContrasMode)
        {
            IsContrastMode = isContrasMode;
            RequestUpdateInvoker();
        }

        #region Selection

        public virtual void SetHighlightSelectedGroup(bool isHighlight)
        {
            HighlightSelectedGroup = isHighlight;
            RequestUpdateInvoker();
        }

        public virtual void SetSelectedGroup(Guid? groupId)
        {
            SelectedGroup = groupId;
            RequestUpdateInvoker();
        }

        public virtual void SetSelectedShot(Guid? shotId)
        {
            SelectedShot = shotId;
            RequestUpdateInvoker();
        }

        #endregion

        #endregion

        #region Points

        /// <summary>
        /// An Id that is already present returns the existing rendering unchanged, and its group
        /// colour is not updated in that case. A new rendering is built with the current
        /// TimeInterval, TrajectoryColor and TrajectoryWidth, and its group colour is stored before
        /// OnAdd runs.
        /// </summary>
        public virtual TrajectoryRendering AddTrajectoryWithGroupId(Guid id, BallTrajectory[] ballTrajectory, Guid groupId, SKColor groupColor, float? landingHeight = null, bool shouldHideGradient = false)
        {
            var trajectoryRendering = TrajectoryRenderings.Items.FirstOrDefault(x => x.Id == id);
            if (trajectoryRendering != null)
                return trajectoryRendering;
            trajectoryRendering = new GroupedTrajectory(groupId, ballTrajectory, id, TimeInterval, landingHeight, shouldHideGradient)
            {
                Color = TrajectoryColor,
                Width = TrajectoryWidth
            };
            AddOrUpdateGroupColor(groupId, groupColor);
            OnAdd(trajectoryRendering);
            return trajectoryRendering;
        }

        /// <summary>
        /// Replaces any existing colour for the group, so the last colour passed for a group wins.
        /// </summary>
        protected virtual void AddOrUpdateGroupColor(Guid groupId, SKColor groupColor)
        {
            if (GroupColors.ContainsKey(groupId))
                GroupColors.Remove(groupId);
            GroupColors.Add(groupId, groupColor);
        }

        /// <summary>
        /// Returns a materialized list, so later changes to TrajectoryRenderings do not alter the
        /// result; plain TrajectoryRendering items are skipped.
        /// </summary>
        public IEnumerable<GroupedTrajectory> GetTrajectoriesForGroupId(Guid groupId)
        {
            var items = TrajectoryRenderings.Items.Where(x => x is GroupedTrajectory).Cast<GroupedTrajectory>().ToList().Where(y => y.GroupId == groupId).ToList();
            return items;
        }

        #endregion

        #region Draw

        public override void Draw(SkiaRenderer skiaRenderer)
        {
            // Cleared first, so Ids of removed trajectories do not keep stale positions.
            ItemsPixelPositions.Clear();
            foreach (var trajectory in TrajectoryRenderings.Items)
            {
                if (trajectory == null || !trajectory.Positions.Any())
                    continue;
                BallPosition? lastPos;

                // With carry shown the marker sits at the last point of the first segment,
                // otherwise at the last point overall; a trajectory without segments is skipped.
                if (ShowCarry)
                {
                    var firstSegment = trajectory.Segments.FirstOrDefault();
                    if (firstSegment == null)
                    {
                        lastPos = null;
                    }
                    else
                    {
                        lastPos = firstSegment.Positions.LastOrDefault();
                    }
                }
                else
                {
                    lastPos = trajectory.Positions.LastOrDefault();
                }

                if (lastPos == null)
                    continue;

                var endPosition = lastPos.Value;
                // The measured coordinates are unwrapped to raw floats before projection.
                var originalUnitPos = new Vector3((float) endPosition.Position.X.Value, (float) endPosition.Position.Y.Value, (float) endPosition.Position.Z.Value);
                skiaRenderer.GetPixelPosition(originalUnitPos, out var pixelPos);

                ItemsPixelPositions.AddOrUpdate(trajectory.Id, pixelPos, (id, old) => pixelPos);

                _fillPaint.Color = TrajectoryColor;

                var excludeThis = false;
                if (trajectory is GroupedTrajectory groupedTrajectory)
                {
                    // A group with no stored colour yields null here and keeps TrajectoryColor.
                    GroupColors.TryGetValue(groupedTrajectory.GroupId, out var color);
                    _fillPaint.Color = color ?? _fillPaint.Color;
                    excludeThis = IsReducedAlphaForGroupId(groupedTrajectory.GroupId);
                }
                else
                {
                    // Ungrouped trajectories are dimmed only while the glow is on and they are not
                    // the selected shot; with no shot selected, all of them are dimmed.
                    excludeThis = ShowGlowForSelectedShot && SelectedShot != trajectory.Id;
                }

                // With the default 0.3 the alpha is (byte)76.5 = 76. The stroke alpha is also set
                // on every pass, because StrokePaint is shared by all circles.
                _fillPaint.Color = excludeThis
                    ? _fillPaint.Color.WithAlpha((byte) (AlphaForNotSelectedGroups * 255))
                    : _fillPaint.Color.WithAlpha(255);

                StrokePaint.Color = excludeThis
                    ? StrokePaint.Color.WithAlpha((byte) (AlphaForNotSelectedGroups * 255))
                    : StrokePaint.Color.WithAlpha(255);

                // Sizes are divided by Scale and multiplied by DeviceScale: Scale 2 and
                // DeviceScale 3 give a stroke of 2 / 2 * 3 = 3 and a radius of 7 / 2 * 3 = 10.5.
                StrokePaint.StrokeWidth = StrokePaintWidth / Scale * DeviceScale;

                var radius = RadiusInPixel / Scale * DeviceScale;

                // The glow, 1.8 times the radius by default (18.9 in the example above), is drawn
                // first so the fill and outline paint over it.
                if (ShowGlowForSelectedShot && trajectory.Id == SelectedShot)
                {
                    _glowPaint.Color = _fillPaint.Color.WithAlpha(GlowAlpha);
                    skiaRenderer.Canvas.DrawCircle(new SKPoint(pixelPos.X, pixelPos.Y), radius * GlowSizeToRadiusMultiplier, _glowPaint);
                }
                skiaRenderer.Canvas.DrawCircle(new SKPoint(pixelPos.X, pixelPos.Y), radius, _fillPaint);

                // The outline is drawn after the fill so the stroke stays visible on top.
                skiaRenderer.Canvas.DrawCircle(new SKPoint(pixelPos.X, pixelPos.Y), radius, StrokePaint);
            }

            NeedsUpdate = false;
        }

        #endregion

        /// <summary>
        /// Values are nullable; a group missing from the dictionary yields null from TryGetValue in
        /// Draw.
        /// </summary>
        public virtual Dictionary<Guid, SKColor?> GroupColors { get; private set; } = new Dictionary<Guid, SKColor?>();
        private readonly SKPaint _fillPaint = new SKPaint {IsAntialias = true};
        private readonly SKPaint _glowPaint = new SKPaint {IsAntialias = true};

        #endregion

        #region Public properties

        /// <summary>
        /// Thread-safe dictionary keyed by trajectory Id, holding the last projected centre of each
        /// drawn circle.
        /// </summary>
        public ConcurrentDictionary<Guid, Vector2> ItemsPixelPositions { get; } = new ConcurrentDictionary<Guid, Vector2>();

        public float AlphaForNotSelectedGroups { get; set; } = 0.3f;

        public float DeviceScale { get; set; } = 1;
        public bool HighlightSelectedGroup { get; private set; } = true;

        public byte GlowAlpha { get; set; } = 120;
        public float GlowSizeToRadiusMultiplier { get; set; } = 1.8f;
        public SKPaint StrokePaint { get; set; } = new SKPaint {IsAntialias = true, Color = SKColors.White, IsStroke = true};
        public float StrokePaintWidth { get; set; } = 2;
        public float RadiusInPixel { get; set; } = 7;
        #endregion

        #region  IDisposable & Co

        private bool _isDisposed;

        public override void Dispose()
        {
            // The guard comes first, so a second call also skips the base class.
            if (_isDisposed)
                return;
            _fillPaint.Dispose();
            _glowPaint.Dispose();
            StrokePaint?.Dispose();
            _isDisposed = true;
            base.Dispose();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Dims a group only when highlighting is on, more than one rendering exists (counted
        /// across all trajectories, not groups) and a group is selected; then every group except
        /// the selected one is dimmed.
        /// </summary>
        protected bool IsReducedAlphaForGroupId(Guid groupId)
        {
            if (HighlightSelectedGroup && TrajectoryRenderings.Items.Count > 1)
            {
                if (SelectedGroup != null) return SelectedGroup != groupId;
            }

            return false;
        }

        #endregion
    }
}

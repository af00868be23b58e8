/*
 * Builds overlay descriptions for balls, bays, dots and target lines, each anchored to the site.
 * Most methods return a SkiaOverlay that carries its own ISkiaOverlayRendering, and renderers
 * later draw it from the stored properties. The one exception returns an OverlayViewModel instead.
 * Ball overlays store the stroke Guid in TargetId. Bay and line overlays leave TargetId as
 * Guid.Empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays
{
    public static class OverlayCreator
    {
        /// <summary>
        /// Builds the view-model form of a ball rather than a self-drawing SkiaOverlay, keyed by
        /// the stroke's Guid converted to a string.
        /// </summary>
        public static OverlayViewModel CreateBallView(float x, float y, float z, Guid strokeId, Color color, bool isHidden = false)
        {
            var target = new OverlayViewModel
            {
                PositionXYZ = new[] { x, y, z },
                OverlayAnchor = OverlayAnchor.Site,
                OverlayType = OverlayViewType.Ball,
                Color = color,
                Id = strokeId.ToString(),
                IsHidden = isHidden
            };

            return target;
        }

        /// <summary>
        /// Ball overlays keep the stroke Guid and take IsHidden. The bay and line factories below
        /// take IsDebugOnly instead.
        /// </summary>
        public static SkiaOverlay CreateSkiaBallOverlay(float x, float y, float z, Guid strokeId, Color color, bool isHidden = false)
        {
            var target = new SkiaOverlay
            {
                TargetId = strokeId,
                PositionXYZ = new[] { x, y, z },
                OverlayAnchor = OverlayAnchor.Site,
                OverlayType = SkiaOverlayType.Ball,
                SkiaOverlayRendering = new BallRendering(color),
                IsHidden = isHidden
            };

            return target;
        }

        /// <summary>
        /// Differs from CreateSkiaBallOverlay only in using LargeBallRendering, so both report
        /// OverlayType Ball and only the rendering tells them apart.
        /// </summary>
        public static SkiaOverlay CreateLargeSkiaBallOverlay(float x, float y, float z, Guid strokeId, Color color, bool isHidden = false)
        {
            var target = new SkiaOverlay
            {
                TargetId = strokeId,
                PositionXYZ = new[] { x, y, z },
                OverlayAnchor = OverlayAnchor.Site,
                OverlayType = SkiaOverlayType.Ball,
                SkiaOverlayRendering = new LargeBallRendering(color),
                IsHidden = isHidden
            };

            return target;
        }

        public static SkiaOverlay CreateSkiaDynamicBayRendering(float x, float y, float z, Color color, bool isDebugOnly = false)
        {
            var target = new SkiaOverlay
            {
                TargetId = Guid.Empty,
                PositionXYZ = new[] { x, y, z },
                OverlayAnchor = OverlayAnchor.Site,
                OverlayType = SkiaOverlayType.DynamicBayArea,
                SkiaOverlayRendering = new DynamicBayRendering(color),
                IsDebugOnly = isDebugOnly
            };

            return target;
        }

        /// <summary>
        /// Produces a Dot-type overlay drawn by DotRendering; it takes no color because
        /// DotRendering supplies its own.
        /// </summary>
        public static SkiaOverlay CreateSkiaBayRendering(float x, float y, float z, bool isDebugOnly = false)
        {
            var target = new SkiaOverlay
            {
                TargetId = Guid.Empty,
                PositionXYZ = new[] { x, y, z },
                OverlayAnchor = OverlayAnchor.Site,
                OverlayType = SkiaOverlayType.Dot,
                SkiaOverlayRendering = new DotRendering(),
                IsDebugOnly = isDebugOnly
            };

            return target;
        }

        /// <summary>
        /// The geometry lives in points, and TargetLineRendering reads the first two entries.
        /// PositionXYZ is set to three zeros rather than left null. isStretched defaults to true
        /// here.
        /// </summary>
        public static SkiaOverlay CreateSkiaTargetLineRendering(List<Vector3> points, bool isStretched = true, bool isDotted = false, bool isDebugOnly = false)
        {
            var target = new SkiaOverlay
            {
                TargetId = Guid.Empty,
                PositionXYZ = new float[3],
                Points = points,
                OverlayAnchor = OverlayAnchor.Site,
                OverlayType = SkiaOverlayType.Line,
                SkiaOverlayRendering = new TargetLineRendering(isDotted, isStretched),
                IsDebugOnly = isDebugOnly
            };

            return target;
        }
    }
}

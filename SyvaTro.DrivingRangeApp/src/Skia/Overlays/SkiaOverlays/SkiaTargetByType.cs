/*
 * Extension methods that turn a range Target or a course HitArea into a site-anchored SkiaOverlay,
 * choosing the rendering that will draw it.
 */
using System.Numerics;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    public static class SkiaTargetByType
    {
        /// <summary>
        /// Only TargetZone and CaptureTheFlag get their own rendering. Any other requested type
        /// falls back to a Dot overlay with DotRendering. TargetId is not set, so it stays
        /// Guid.Empty.
        /// </summary>
        public static SkiaOverlay ToSkiaTarget(this Target target, SkiaOverlayType type, bool debugOnly = false)
        {
            var rendering = (ISkiaOverlayRendering)new DotRendering();

            var skiaTargetType = SkiaOverlayType.Dot;

            switch (type)
            {
                case SkiaOverlayType.TargetZone:
                    rendering = new TargetZoneRendering();
                    skiaTargetType = SkiaOverlayType.TargetZone;
                    break;

                case SkiaOverlayType.CaptureTheFlag:
                    rendering = new CaptureTheFlagRendering();
                    skiaTargetType = SkiaOverlayType.CaptureTheFlag;
                    break;
            }

            // Each axis of the target's site location is narrowed to float.
            var skiaTarget = new SkiaOverlay
            {
                OverlayType = skiaTargetType,
                OverlayAnchor = OverlayAnchor.Site,
                IsDebugOnly = debugOnly,
                PositionXYZ = new[]
                {
                    (float)target.SiteLocation.X,
                    (float)target.SiteLocation.Y,
                    (float)target.SiteLocation.Z
                },
                SkiaOverlayRendering = rendering
            };
            return skiaTarget;
        }

        /// <summary>
        /// The hit area's vertices go to HitAreaRendering, which then supplies the overlay's
        /// position and size. The rendering must therefore exist before those properties are
        /// filled.
        /// </summary>
        public static SkiaOverlay ToSkiaTarget(this Models.Courses.HitArea hitArea, bool isDebugOnly = false)
        {
            var hitAreaOverlayRendering = new HitAreaRendering(hitArea.Vertices);
            var skiaTarget = new SkiaOverlay()
            {
                OverlayType = SkiaOverlayType.HitArea,
                OverlayAnchor = OverlayAnchor.Site,
                IsDebugOnly = isDebugOnly,
                SkiaOverlayRendering = hitAreaOverlayRendering
            };

            // Extract position and size from the hit area
            var position = hitAreaOverlayRendering.GetLocation();
            var size = hitAreaOverlayRendering.GetSize();

            skiaTarget.PositionXYZ = new[] { position.X, position.Y, position.Z };
            // Only the X and Y of the size are kept.
            skiaTarget.Size = new[] { size.X, size.Y };

            return skiaTarget;
        }
    }
}

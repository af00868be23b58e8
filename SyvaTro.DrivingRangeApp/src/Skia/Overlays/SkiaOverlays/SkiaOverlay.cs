/*
 * Holds one overlay's placement data together with the ISkiaOverlayRendering that draws it; each
 * rendering reads these properties back in its Draw call.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    public class SkiaOverlay
    {
        public Guid TargetId { get; set; }
        public SkiaOverlayType OverlayType { get; set; }
        public bool IsDebugOnly { get; set; }
        public bool IsHidden { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Read as three values X, Y, Z by the ball and dot renderings.
        /// </summary>
        public float[] PositionXYZ { get; set; }
        public List<Vector3> Points { get; set; }
        public float[] AnchorXYZ { get; set; }
        /// <summary>
        /// Set to two values, X and Y, for hit areas.
        /// </summary>
        public float[] Size { get; set; }
        public float ZIndex { get; set; }
        public OverlayAnchor OverlayAnchor { get; set; }

        public ISkiaOverlayRendering SkiaOverlayRendering { get; set; }
    }
}

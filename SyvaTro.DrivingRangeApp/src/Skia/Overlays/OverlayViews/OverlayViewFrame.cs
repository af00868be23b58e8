/*
 * Describes an overlay's 2D placement on a canvas (origin, size, rotation and the canvas size) and
 * lets callers tell whether a new placement differs enough from an old one to matter.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews
{
    public class OverlayViewFrame
    {
        /// <summary>
        /// Tolerance for every float comparison in IsDiffentTo: values closer than 0.0001 count as
        /// equal.
        /// </summary>
        private float EPSILON = 0.0001f;

        public float[] Origin { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Rotation { get; set; }
        public float CanvasWidth { get; set; }
        public float CanvasHeight { get; set; }

        /// <summary>
        /// Compares field by field and returns true at the first difference above EPSILON. For
        /// example, Width 10 against 10.00005 counts as equal, while 10.001 counts as different. A
        /// null frame is always different. Origin is compared only when the other frame's Origin
        /// has exactly two elements, so otherFrame.Origin must be non-null, and in that case this
        /// Origin must hold at least two values.
        /// </summary>
        public bool IsDiffentTo(OverlayViewFrame otherFrame)
        {
            if (otherFrame == null)
                return true;

            if (Math.Abs(otherFrame.CanvasHeight - CanvasHeight) > EPSILON)
                return true;

            if (Math.Abs(otherFrame.CanvasWidth - CanvasWidth) > EPSILON)
                return true;

            if (Math.Abs(otherFrame.Height - Height) > EPSILON)
                return true;

            if (Math.Abs(otherFrame.Width - Width) > EPSILON)
                return true;

            if (
                otherFrame.Origin.Length == 2 
                && Math.Abs(otherFrame.Origin[0] - Origin[0]) > EPSILON)
                return true;

            if (
                otherFrame.Origin.Length == 2 
                && Math.Abs(otherFrame.Origin[1] - Origin[1]) > EPSILON)
                return true;

            if (Math.Abs(otherFrame.Rotation - Rotation) > EPSILON)
                return true;

            return false;
        }
    }
}

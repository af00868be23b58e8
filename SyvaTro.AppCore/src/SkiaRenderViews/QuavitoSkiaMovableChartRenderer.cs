using SkiaSharp;
using SyvaTro.AppCore.ViewModels;

namespace SyvaTro.AppCore.SkiaRenderViews
{
    public abstract class QuavitoSkiaMovableChartRenderer : QuavitoSkiaChart
    {
        private SKMatrix _matrix = SKMatrix.MakeScale(1f, 1f);
        public SKMatrix Matrix => _matrix;
        public HorizontalMovementRange HorizontalMovementRange { get; set; } = new HorizontalMovementRange();

        public int MovableContentWidth { get; set; }
        public int VisibleMovableContentWidth { get; set; }

        /// <summary>
        /// Shifts the chart by x pixels, clamping to the edge of HorizontalMovementRange in the
        /// direction of travel. Example: Left -300, Right 0, TransX -280, x -50 gives -330, which
        /// is out of range, so TransX becomes -300.
        /// </summary>
        public void MoveHorizontallyBy(float x)
        {
            var possibleX = _matrix.TransX + x;

            //check if movement is necessary < e.g. in case there is only one item
            if (MovableContentWidth <= VisibleMovableContentWidth)
            {
                return;
            }

            //check if movement is within range
            if (possibleX >= HorizontalMovementRange.Left && possibleX <= HorizontalMovementRange.Right)
            {
                _matrix.TransX += x;
                return;
            }

            //if we reach this we're out of bounds. To interpolate the movement to final state, we check now
            //what direction we were heading to (pointer going left or right) to know how we should compensate
            float normalizedTransX;

            if (x < 0)
            {
                normalizedTransX = HorizontalMovementRange.Left;
            }
            else if (x > 0)
            {
                normalizedTransX = HorizontalMovementRange.Right;
            }
            else
            {
                // A zero step while out of range keeps the current offset rather than snapping to
                // an edge.
                normalizedTransX = _matrix.TransX;
            }

            _matrix.TransX = normalizedTransX;
        }
    }
}

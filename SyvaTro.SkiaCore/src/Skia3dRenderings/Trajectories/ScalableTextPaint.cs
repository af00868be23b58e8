/*
 * Scales text by the view scale without compounding: each ApplyScale first restores the size it
 * saved, so a size of 20 at scale 2 stays 10 however often it runs.
 */
using SkiaSharp;

namespace SyvaTro.SkiaCore.Skia3dRenderings.Trajectories
{
    public class ScalableTextPaint : SKPaint
    {
        private float? _resetSize;

        public void ApplyScale(float currentScale)
        {
            if (_resetSize.HasValue)
            {
                Reset();
            }

            _resetSize = TextSize;

            TextSize = (TextSize / currentScale);
        }

        private void Reset()
        {
            TextSize = _resetSize.Value;
        }
    }
}

/*
 * Declares a drawable Skia component that reports whether it needs animation.
 */
using SkiaSharp;

namespace SyvaTro.DrivingRangeApp.Skia.Interfaces
{
    public interface ISkiaBaseComponent
    {
        void Display(SKCanvas canvas, float fps);

        bool NeedsAnimation { get; }
    }
}

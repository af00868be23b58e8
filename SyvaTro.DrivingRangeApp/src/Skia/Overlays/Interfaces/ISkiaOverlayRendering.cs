/*
 * Declares drawing one Skia overlay with a given renderer and a site offset vector.
 */
using System.Numerics;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces
{
    public interface ISkiaOverlayRendering
    {
        void Draw(SkiaRenderer renderer, SkiaOverlay target, Vector3 siteOffset);
    }
}

/*
 * Exposes read-only X and Y offsets and an OverlayViewAnchor for an overlay view.
 */
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces
{
    public interface IOverlayOffsetView
    {
        float OffsetX { get; }

        float OffsetY { get; }

        OverlayViewAnchor OverlayViewAnchor { get; }
    }
}

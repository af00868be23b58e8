/*
 * Lists the three anchors an overlay view can use: Center, Left and Right.
 */
namespace SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces
{
    public enum OverlayViewAnchor
    {
        Center,
        Left,
        Right
    }
}

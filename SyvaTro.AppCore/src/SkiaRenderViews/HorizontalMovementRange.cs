/*
 * Holds a horizontal span as freely settable integer Left and Right bounds.
 */
namespace SyvaTro.AppCore.SkiaRenderViews
{
    public class HorizontalMovementRange
    {
        public int Left { get; set; }
        public int Right { get; set; }
    }
}

/*
 * Declares arranging an object within a container of given integer width and height.
 */
namespace SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces
{
    public interface IArrangeable
    {
        void Arrange(int containerWidth, int containerHeight);
    }
}

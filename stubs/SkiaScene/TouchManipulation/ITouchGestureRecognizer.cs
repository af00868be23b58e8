// Plain stand-in for SkiaScene's ITouchGestureRecognizer (not served): turns touches into gestures.
// Only the Android render view feeds it touches; the built code names the type alone.
namespace SkiaScene.TouchManipulation
{
    public interface ITouchGestureRecognizer
    {
    }
}

// Plain stand-in for SkiaScene (not served): two SyvaTro.SkiaCore renderers import this namespace but use nothing
// from it (only the Android gesture responder, out of the build, drives a scene); this empty
// interface only lets that import resolve.
namespace SkiaScene
{
    public interface ISKScene
    {
    }
}

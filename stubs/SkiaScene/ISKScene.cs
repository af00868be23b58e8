// Plain stand-in for SkiaScene's ISKScene (not served): the scene a gesture responder moves. Only the
// Android render view drives a scene; the built code names the type and calls none of its members.
namespace SkiaScene
{
    public interface ISKScene
    {
    }
}

// Stands in for the Xam.Animations package, which no registry here serves: an animation of a view,
// which only the Android view layer plays; the built code hands it on and reads nothing from it.
namespace Xam.Animations
{
    public class TransformAnimation
    {
    }
}

// Stands in for the Xam.Animations package, which no registry here serves: the fades that the game
// timeline events attach to their overlays. Written from those callers; only the Android view layer
// would play them.
using System;

namespace Xam.Animations
{
    public static class Animations
    {
        public static TransformAnimation FadeIn(TimeSpan duration) => new TransformAnimation();

        public static TransformAnimation FadeOut(TimeSpan duration) => new TransformAnimation();
    }
}

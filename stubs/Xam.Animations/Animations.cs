// Stands in for the Xam.Animations package, which no registry here serves: the fades that the game
// timeline events attach to their overlays. Written from those callers.
using System;

namespace Xam.Animations
{
    public static class Animations
    {
        public static TransformAnimation FadeIn(TimeSpan duration) => new TransformAnimation(duration, 0f, 1f);

        public static TransformAnimation FadeOut(TimeSpan duration) => new TransformAnimation(duration, 1f, 0f);
    }
}

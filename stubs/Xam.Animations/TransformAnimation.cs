// Stands in for the Xam.Animations package, which no registry here serves: an animation of a view's
// opacity over a duration, as the view layer plays it.
using System;

namespace Xam.Animations
{
    public class TransformAnimation
    {
        public TransformAnimation(TimeSpan duration, float fromOpacity, float toOpacity)
        {
            Duration = duration;
            FromOpacity = fromOpacity;
            ToOpacity = toOpacity;
        }

        public TimeSpan Duration { get; }

        public float FromOpacity { get; }

        public float ToOpacity { get; }
    }
}

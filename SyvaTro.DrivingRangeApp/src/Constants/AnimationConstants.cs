/*
 * Holds a single string key naming the shooting-stars animation.
 */
namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class AnimationConstants
    {
        public static readonly string ShootingStars = "shootingstars";
    }
}
